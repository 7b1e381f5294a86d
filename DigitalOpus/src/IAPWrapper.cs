/*
 * Carries one IAPProduct in a public field, which the constructor leaves unset.
 */
using UnityEngine;

public class IAPWrapper
{
    public IAPProduct m_product;

    public IAPWrapper()
    { }
}
