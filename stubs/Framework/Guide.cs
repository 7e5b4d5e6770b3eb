// Stand-in for the app framework's guide system (FrameWork.GuideSystem): GuideData steps run in order, progress kept in a record.
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork.GuideSystem
{
    /// <summary>
    /// The tutorial driver. The steps are the GuideData rows in file order. Once started, each
    /// frame the next step starts when its window is open and GuideStartCondition holds; a running
    /// step ends on a click on its ClickToNextName, on GuideNextCondition, or on Next. Ended steps
    /// are saved, and a finished guide never starts again.
    /// </summary>
    public abstract class GuideSystemBase
    {
        public const string c_guideWindowName = "GuideWindow";
        public const string c_GuideWindowNameKey = "GuideWindowName";
        public const string c_GuideObjectNameKey = "GuideObjectName";
        public const string c_GuideItemNameKey = "GuideItemName";
        const string c_ClickToNextNameKey = "ClickToNextName";
        const string c_recordName = "GuideRecord";
        const string c_stepKey = "GuideStep";
        const string c_endKey = "GuideEnd";

        internal static GuideSystemBase s_current;

        /// <summary>
        /// Objects raised above the guide mask (SetGuideMode), with their order, until the step ends.
        /// </summary>
        internal static Dictionary<GameObject, int> s_raised = new Dictionary<GameObject, int>();

        protected SingleData m_currentGuideData;
        protected GuideWindowBase m_guideWindowBase;
        DataTable m_guideData;
        int m_step;
        UIWindowBase m_stepUI;
        TimerEvent m_timer;

        public bool IsStart { get; protected set; }

        public virtual void Init()
        {
            s_current = this;
            IsStart = false;
            m_currentGuideData = null;
        }

        /// <summary>
        /// Goes on from the first step not yet done; nothing when running or finished.
        /// </summary>
        public void Start()
        {
            if (IsStart || RecordManager.GetBoolRecord(c_recordName, c_endKey))
            {
                return;
            }
            m_guideData = DataManager.GetData("GuideData");
            m_step = RecordManager.GetIntRecord(c_recordName, c_stepKey);
            IsStart = true;
            m_timer = Timer.AddTimer(0, true, -1, null, Check);
            Check();
        }

        /// <summary>
        /// Ends the running step and moves on; the last one ends the guide.
        /// </summary>
        public void Next()
        {
            if (m_currentGuideData == null)
            {
                return;
            }
            OnEndGuide();
            m_currentGuideData = null;
            m_step++;
            RecordManager.SaveRecord(c_recordName, c_stepKey, m_step);
            if (m_step >= m_guideData.TableIDs.Count)
            {
                RecordManager.SaveRecord(c_recordName, c_endKey, true);
                Timer.DestroyTimer(m_timer);
                IsStart = false;
            }
        }

        /// <summary>
        /// Each frame: starts the next step, or ends or drops the running one.
        /// </summary>
        void Check(params object[] objs)
        {
            if (m_currentGuideData == null)
            {
                SingleData data = m_guideData.GetLineFromKey(m_guideData.TableIDs[m_step]);
                UIWindowBase ui = UIManager.GetUI(data.GetString(c_GuideWindowNameKey));
                if (ui != null && GuideStartCondition(data))
                {
                    m_currentGuideData = data;
                    m_stepUI = ui;
                    GuideBehave();
                    GuideBehaveByUI(ui);
                }
            }
            else if (GuideNextCondition())
            {
                Next();
            }
            else if (!ReferenceEquals(UIManager.GetUI(m_currentGuideData.GetString(c_GuideWindowNameKey)), m_stepUI))
            {
                // Its window went before the step was done: the step runs again once it is back.
                CloseGuideWindow();
                m_currentGuideData = null;
            }
        }

        /// <summary>
        /// While a step runs, a click passes only when GuideClickFilter lets it; a passing click on
        /// the step's ClickToNextName ends the step.
        /// </summary>
        internal bool LetClickPass(InputUIOnClickEvent e)
        {
            if (m_currentGuideData == null)
            {
                return true;
            }
            if (!GuideClickFilter(e))
            {
                return false;
            }
            if (e.m_compName == m_currentGuideData.GetString(c_ClickToNextNameKey))
            {
                Next();
            }
            return true;
        }

        protected abstract bool GuideNextCondition();

        protected abstract bool GuideClickFilter(InputUIOnClickEvent e);

        /// <summary>
        /// The step's window is open.
        /// </summary>
        protected virtual bool GuideStartCondition(SingleData data)
        {
            return UIManager.GetUI(data.GetString(c_GuideWindowNameKey)) != null;
        }

        /// <summary>
        /// Opens the guide window.
        /// </summary>
        protected virtual void GuideBehave()
        {
            if (m_guideWindowBase == null)
            {
                m_guideWindowBase = (GuideWindowBase)typeof(UIManager).GetMethod("OpenUIWindow")
                    .MakeGenericMethod(System.Type.GetType(c_guideWindowName)).Invoke(null, null);
            }
        }

        /// <summary>
        /// Called with the step's window once the guide window is open.
        /// </summary>
        protected virtual void GuideBehaveByUI(UIWindowBase ui)
        {
        }

        /// <summary>
        /// Closes the guide window and lowers what the step raised.
        /// </summary>
        protected virtual void OnEndGuide()
        {
            CloseGuideWindow();
        }

        void CloseGuideWindow()
        {
            UIManager.CloseUIWindow(m_guideWindowBase);
            m_guideWindowBase = null;
            s_raised.Clear();
        }
    }

    /// <summary>
    /// The guide's window (mask, finger, tips). A mark put on a target stays on it while following.
    /// </summary>
    public class GuideWindowBase : UIWindowBase
    {
        RectTransform m_mark;
        Transform m_target;
        Vector3 m_offset;
        bool m_follow;

        public void ShowGuideUI(RectTransform mark, GameObject target, Vector3 offset, bool follow)
        {
            m_mark = mark;
            m_target = target.transform;
            m_offset = offset;
            m_follow = follow;
            mark.position = m_target.position + offset;
        }

        public void ShowGuideUIByObject(string markName, UIWindowBase ui, string objectName, Vector3 offset, bool follow)
        {
            ShowGuideUI(GetRectTransform(markName), ui.GetGameObject(objectName), offset, follow);
        }

        /// <summary>
        /// The mark goes on the window's first item made from prefab itemName.
        /// </summary>
        public void ShowGuideUIByItem(string markName, UIWindowBase ui, string itemName, Vector3 offset, bool follow)
        {
            ShowGuideUI(GetRectTransform(markName), ui.m_items.Find(i => i != null && i.UIName == itemName).gameObject, offset, follow);
        }

        void LateUpdate()
        {
            if (m_follow && m_target != null)
            {
                m_mark.position = m_target.position + m_offset;
            }
        }
    }
}
