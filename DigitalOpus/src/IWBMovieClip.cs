/*
 * Generic over TFactory, it requires one method, CreateBaseClip, which takes a single string.
 */
using UnityEngine;

public interface IWBMovieClip<TFactory>
{
    void CreateBaseClip(string movieClipAdress);
}
