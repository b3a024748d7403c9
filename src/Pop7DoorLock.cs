/*
 * Door lock that opens once the "SetL7Sun", "SetL7Star" and "SetL7Moon" operations are all set.
 * This popup manages only the sun: placing a selected "L7Sun" bag item saves its flag and shows
 * the sun graphic, and clicking again returns the item and clears the flag. Update polls the three
 * flags each frame until the lock opens. TriggerEnter makes dragging an item over the trigger act
 * as a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop7DoorLock : LockBase
{
    public OperationBase[] m_Sets;

    public Image m_Sun;

    public override void CloseInit()
    {
        base.CloseInit();
        // The trigger and sun image appear only while the sun flag is saved; otherwise they are
        // fully transparent.
        if (LevelManager.Instance.GetOperation("SetL7Sun").ToBool())
        {
            m_Triggers[0].color = m_Sun.color = Color.white;
        }
        else
        {
            m_Triggers[0].color = m_Sun.color = Color.clear;
        }
    }

    private void Update()
    {
        if (m_LockOpend)
        {
            return;
        }

        // The sun is checked first, so only this popup's own slot gates the star and moon checks.
        if (!LevelManager.Instance.GetOperation("SetL7Sun").ToBool())
        {
            return;
        }

        if (LevelManager.Instance.GetOperation("SetL7Star").ToBool()
            && LevelManager.Instance.GetOperation("SetL7Moon").ToBool())
        {
            LockOpen();
        }
        return;
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // A placed sun is taken back into the bag; otherwise a selected "L7Sun" is placed. With
        // neither, nothing changes.
        if (LevelManager.Instance.GetOperation("SetL7Sun").ToBool())
        {
            m_Triggers[0].color = m_Sun.color = Color.clear;
            window_Bag.GetItem(true, "L7Sun");
            LevelManager.Instance.RemoveOperation("SetL7Sun");
        }
        else if (window_Bag.IsSelect("L7Sun"))
        {
            LevelManager.Instance.SaveOperation("SetL7Sun");
            window_Bag.DeleteItem("L7Sun");
            m_Triggers[0].color = m_Sun.color = Color.white;
        }
    }

    public void TriggerEnter(int index)
    {
        // Only reacts while the bag reports an item is being dragged.
        if (!WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).m_IsDragItemNow)
            return;

        TriggerClick(index);
    }
}
