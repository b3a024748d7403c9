/*
 * A pop opened from a bag item; closing it unselects that item. A pop of the level has no item
 * name.
 */
public class BagPopBase : PopBase
{
    public string m_ItemName;

    public override void OnClose() {
        base.OnClose();
        if (!string.IsNullOrEmpty(m_ItemName)) {
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).UnSelectItem(m_ItemName);
        }
    }
}
