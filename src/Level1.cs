/*
 * Drives level 1: opening starts chat 1, and Next plays chat 2 or succeeds at once when Chat
 * returns false. The clippers item is removed only after both clippers steps are saved.
 */
using UnityEngine;

public class Level1 : LevelBase
{
    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("1");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("2"))
            Success();
    }

    public void ChatClose3007()
    {
        Success();
    }

    public void GetL1Key()
    {
        LevelManager.Instance.ClosePopNow();
    }

    public void SetL1Clippers()
    {
        // Whichever clippers step runs second finds the other one saved and deletes the item.
        if (LevelManager.Instance.GetOperation(StepName.SetL1Clippers2).ToBool())
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L1Clippers);
    }

    public void SetL1Clippers2()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL1Clippers).ToBool())
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L1Clippers);
    }
}
