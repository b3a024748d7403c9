/*
 * Base of every level. Init reads the hint cost of each step from the Consume table, restores the
 * step reached, moves the level's pops to the pop panel and inits them and every operation in the
 * level. OnOpen shows the level and refills the bag with its items. Success stores the next level
 * as the current one, opens it behind a transition and asks for a rating until one was given.
 */
using UnityEngine;

public class LevelBase : GameBase
{
    const string KeyStepNow = "StepNow";

    public PopBase[] m_Pops;

    public LevelName m_LevelName { get; private set; }
    /// <summary>
    /// 每一步提示花費的金幣
    /// </summary>
    public int[] m_Consumes { get; private set; }

    int m_Step;
    /// <summary>
    /// The highest step reached; a lower value, such as an operation's default -1, is ignored.
    /// </summary>
    public int m_StepNow {
        get { return m_Step; }
        set {
            if (value <= m_Step) return;
            m_Step = value;
            LevelManager.Instance.SaveOperation(KeyStepNow, value.ToString());
        }
    }

    public virtual void Init(LevelName levelName) {
        m_LevelName = levelName;
        string[] consumes = GameDataManager.GetData(DataFile.Consume, levelName.ToString());
        m_Consumes = new int[consumes.Length - 1];
        for (int i = 0; i < m_Consumes.Length; i++) {
            m_Consumes[i] = consumes[i + 1].ToInt();
        }
        m_Step = LevelManager.Instance.GetOperation(KeyStepNow).ToInt();

        for (int i = 0; i < m_Pops.Length; i++) {
            m_Pops[i].Init();
        }
        OperationBase[] operations = GetComponentsInChildren<OperationBase>(true);
        for (int i = 0; i < operations.Length; i++) {
            operations[i].Init();
        }
    }

    public override void OnOpen() {
        base.OnOpen();
        WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).RefreshBag((int)m_LevelName);
    }

    /// <summary>
    /// Called once the transition that reveals the level has finished; levels may react to it.
    /// </summary>
    public virtual void OpenedCallBack() {
    }

    public void Success() {
        int next = (int)m_LevelName + 1;
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelNow, next.ToString());
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, string.Empty).ToInt() < next) {
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, next.ToString());
        }
        UIRoot.Instance.ShowTransition(() => {
            LevelManager.Instance.CloseAllPop();
            LevelManager.Instance.OpenLevel((LevelName)next);
        }, true, () => {
            LevelManager.Instance.m_LevelNow.OpenedCallBack();
            if (!GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyAppraise, string.Empty).ToBool()) {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowAppraise();
            }
        });
    }
}
