/*
 * Starts and stops a CompassService based on two conditions: the GPS trace component's head mode
 * and this wrapper's activation state. Mode switch events and Activate or Deactivate each set one
 * flag under a lock and then re-evaluate. The compass runs only when both flags are true and the
 * device supports a compass. CompassRunning mirrors the service through its Startted and Stopped
 * events and raises CompassRunningChanged when it changes.
 */
using System;
using Elnodor.LBS.Components.GPS;
using Elnodor.WindowsPhone.Device.Compass;

namespace Rendarix.View.ValdeVex.Components
{
    /// <summary>
    /// 指南针控制器，协调指南针的打开和关闭。
    /// </summary>
    public class ValdeVexCompassEnabledWrapper
    {
        private CompassService m_compassService;
        public bool CompassRunning
        {
            get { return m_compassRunning; }
            private set
            {
                // The event fires only on an actual change, so repeated Startted or Stopped events
                // stay silent.
                if (m_compassRunning == value) return;
                m_compassRunning = value;
                RaiseCompassRunningChanged();
            }
        }
        private bool m_compassRunning;
        private object m_enabledLocker = new object();
        /// <summary>
        /// 视角方式。
        /// </summary>
        private bool HeadMode;
        /// <summary>
        /// Activated starts true and HeadMode false, so nothing starts the compass until the first
        /// switch to head mode.
        /// </summary>
        private bool Activated = true;

        public ValdeVexCompassEnabledWrapper(CompassService compassService, Mode5ControlComponent gpsTraceComponent)
        {
            m_compassService = compassService;
            // Seeded from the service so the Start and Stop guards hold even if the compass was
            // already running.
            this.CompassRunning = compassService.Running;
            m_compassService.Startted += (o, e) => { this.CompassRunning = true; };
            m_compassService.Stopped += (o, e) => { this.CompassRunning = false; };
            gpsTraceComponent.SwitchedHeadMode += (o, e) =>
            {
                lock (m_enabledLocker)
                {
                    HeadMode = true;
                    JudgeEnabled();
                }
            };
            gpsTraceComponent.SwitchedOtherMode += (o, e) =>
            {
                lock (m_enabledLocker)
                {
                    HeadMode = false;
                    JudgeEnabled();
                }    
            };
        }

        #region 锁，多个方面控制指南针的开启
        /// <summary>
        /// 判断是否满足开启或关闭条件。
        /// </summary>
        private void JudgeEnabled()
        {
            const bool Enabled = true;
            bool isSupport = CompassService.IsSupported;
            // Without compass support, no flag change has any effect.
            if (!isSupport) return;
            if (this.HeadMode == Enabled && this.Activated == Enabled)
            {
                this.Start();
            }
            else
            {
                this.Stop();
            }
        }

        /// <summary>
        /// 开启指南针。
        /// </summary>
        private void Start()
        {
            // This guard relies on CompassRunning, which changes only when the service raises
            // Startted or Stopped.
            if (CompassRunning) return;
            m_compassService.Start();
        }
        /// <summary>
        /// 关闭指南针。
        /// </summary>
        private void Stop()
        {
            if (!CompassRunning) return;
            m_compassService.Stop();
        }
        #endregion

        /// <summary>
        /// 取消激活。
        /// </summary>
        public void Deactivate()
        {
            lock (m_enabledLocker)
            {
                Activated = false;
                JudgeEnabled();
            }
            
        }
        /// <summary>
        /// 激活状态。
        /// </summary>
        public void Activate()
        {
            lock (m_enabledLocker)
            {
                Activated = true;
                JudgeEnabled();
            }
           
        }
        /// <summary>
        /// 指南针运行状态属性值发生变化的事件。
        /// </summary>
        public event EventHandler CompassRunningChanged;
        /// <summary>
        /// 引发指南针运行状态属性值发生变化的事件。
        /// </summary>
        private void RaiseCompassRunningChanged()
        {
            EventHandler handler=this.CompassRunningChanged;
            if(handler!=null)
            handler(this,EventArgs.Empty);
        }
    }
}
