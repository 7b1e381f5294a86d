// Stand-in for the Unity engine, written for this project: SerializeField, the mark of a private field that the inspector sets (and Instantiate copies).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
