/// <summary>
/// Pool contract: initialize with a count, hand out free movie clips, reset, and unload everything.
/// </summary>
public interface IMovieClipPool
{
    void Initialize(int initialNumber);

    WBMovieClip GetNextFreeMovieClip();

    void Reset();
    
    void UnloadAll();
}
