/// <summary>
/// Creates a movie clip of the requested clip type from an address string; the clip type is tied to
/// this factory type.
/// </summary>
public interface IFactory<TFactory>
{
    TWBMovieClip Create<TWBMovieClip>(string movieClipAdress) where TWBMovieClip : IWBMovieClip<TFactory>, new();
}
