/// <summary>
/// Frame playback enums for play direction and what happens at the end.
/// </summary>
public enum PlayFrameEndType
{
    None,
    Disable,
    Destroy
}

public enum PlayFrameType
{
    Forward,
    PingPong
}
