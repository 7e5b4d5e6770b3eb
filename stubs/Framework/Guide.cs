// Stand-in for the app framework's guide system (FrameWork.GuideSystem): no guide step runs yet; running one is issue E.
using System;
using UnityEngine;

namespace FrameWork.GuideSystem
{
    /// <summary>
    /// The tutorial driver. Only the idle state is here: no step is running, so Next does nothing
    /// and every click passes.
    /// </summary>
    public abstract class GuideSystemBase
    {
        public const string c_guideWindowName = "GuideWindow";
        public const string c_GuideWindowNameKey = "GuideWindowName";
        public const string c_GuideObjectNameKey = "GuideObjectName";
        public const string c_GuideItemNameKey = "GuideItemName";

        internal static GuideSystemBase s_current;
        protected SingleData m_currentGuideData;
        protected GuideWindowBase m_guideWindowBase;

        public bool IsStart { get; protected set; }

        public virtual void Init()
        {
            s_current = this;
            IsStart = false;
            m_currentGuideData = null;
        }

        /// <summary>
        /// Does nothing while SetData "openguide" is off.
        /// </summary>
        public void Start()
        {
            if (DataManager.GetData("SetData").GetLineFromKey("openguide").GetBool("valBool"))
            {
                throw new NotImplementedException("issue E");
            }
        }

        public void Next()
        {
            if (IsStart)
            {
                throw new NotImplementedException("issue E");
            }
        }

        internal bool LetClickPass(InputUIOnClickEvent e)
        {
            return !IsStart || GuideClickFilter(e);
        }

        protected abstract bool GuideNextCondition();

        protected abstract bool GuideClickFilter(InputUIOnClickEvent e);

        protected virtual bool GuideStartCondition(SingleData data)
        {
            throw new NotImplementedException("issue E");
        }

        protected virtual void GuideBehave()
        {
            throw new NotImplementedException("issue E");
        }

        protected virtual void GuideBehaveByUI(UIWindowBase ui)
        {
            throw new NotImplementedException("issue E");
        }

        protected virtual void OnEndGuide()
        {
            throw new NotImplementedException("issue E");
        }
    }

    /// <summary>
    /// The guide's window (mask, finger, tips).
    /// </summary>
    public class GuideWindowBase : UIWindowBase
    {
        public void ShowGuideUI(RectTransform mark, GameObject target, Vector3 offset, bool follow)
        {
            throw new NotImplementedException("issue E");
        }

        public void ShowGuideUIByObject(string markName, UIWindowBase ui, string objectName, Vector3 offset, bool follow)
        {
            throw new NotImplementedException("issue E");
        }

        public void ShowGuideUIByItem(string markName, UIWindowBase ui, string itemName, Vector3 offset, bool follow)
        {
            throw new NotImplementedException("issue E");
        }
    }
}
