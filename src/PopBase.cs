/*
 * A pop-up panel over the level. Init inits the operations inside it and moves it, hidden, to the
 * pop panel; Btn_OpenPop opens it through LevelManager, which also shows the close trigger and,
 * when m_ShowFG is set, the foreground.
 */
using UnityEngine;

public class PopBase : GameBase
{
    public bool m_ShowFG;

    public virtual void Init() {
        OperationBase[] operations = GetComponentsInChildren<OperationBase>(true);
        for (int i = 0; i < operations.Length; i++) {
            operations[i].Init();
        }
        transform.SetParent(UIRoot.Instance.m_LevelPanel[1], false);
        gameObject.SetActive(false);
    }

    public override void OnOpen() {
        base.OnOpen();
        SoundManager.Instance.PlayEffect(SoundName.effect_pop);
    }

    public void Btn_OpenPop() {
        LevelManager.Instance.OpenPop(this);
    }
}
