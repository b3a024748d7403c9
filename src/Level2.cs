/*
 * Drives level 2: chat 3 on open, then Next plays chat 4 or succeeds immediately.
 */
using UnityEngine;

public class Level2 : LevelBase
{
    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("3");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("4"))
            Success();
    }

    public void ChatClose3113()
    {
        Success();
    }
}
