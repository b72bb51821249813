// What each story chapter (CStoryCh1 ... CStoryCh13, CStoryChOpening) implements.
// CStoryScript builds one chapter per Play() and runs it every frame until Active turns false.
public interface CStoryInterface
{
    bool Active { get; }

    void Start();
    void Update();
    void End();
    void Destroy();
}
