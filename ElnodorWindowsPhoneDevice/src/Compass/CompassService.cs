/*
 * Turns raw compass readings into a smoothed map rotation angle and publishes it through events.
 * The constructor stores the update interval and calls ReinitializeWatcher. That method builds a
 * provider, a hardware wrapper when IsSupported is true or an emulator otherwise, and subscribes
 * to its reading and calibration events. Each reading becomes a map angle corrected for page
 * orientation. With ResistWobble on, large deviations are published at once, while small ones are
 * averaged over a sliding window of ten samples and published only when that average grows too
 * large. Start and Stop toggle Running, reset the window and raise Startted or Stopped.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Elnodor.WindowsPhone.Sensors;
using Elnodor.WindowsPhone.MathElnodor;

namespace Elnodor.WindowsPhone.Device.Compass
{
    /// <summary>
    /// 抽象兼容地图指南针服务。
    /// </summary>
    public class CompassService
    {
        /// <summary>
        /// 参与移动平均计算的角度样本数
        /// </summary>
        const int ANGLE_SAMPLE_COUNT = 10;

        /// <summary>
        /// 指南针零界角度
        /// </summary>
        const float TOLERABLY_ANGLE = 7;

        /// <summary>
        /// 指南针提供程序
        /// </summary>
        private ICompass m_compass;

        /// <summary>
        /// 获取指南针提供程序
        /// </summary>
        /// <value>The compass source.</value>
        public ICompass CompassSource
        {
            // Null after DisposeWatcher until ReinitializeWatcher runs again.
            get { return m_compass; }
        }

        /// <summary>
        /// 指示指南针是否正在运行
        /// </summary>
        /// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
        public bool Running { get; private set; }

        /// <summary>
        /// 设备当前角度。注意，该属性被实时更新。
        /// </summary>
        /// <value>The actual angle.</value>
        public float ActualAngle { get; private set; }

        /// <summary>
        /// 计算出的目标角度。注意，该属性总是较为稳定，不会像<see cref="ActualAngle"/>属性那么抖动。
        /// </summary>
        /// <value>The dest angle.</value>
        public float DestAngle { get; private set; }

        /// <summary>
        /// 地图方向角度，换言之即<see cref="DestAngle"/>属性的反方向
        /// </summary>
        /// <value>The anti angle.</value>
        public float AntiAngle { get; private set; }

        /// <summary>
        /// 定义指南针压力最大时精度。时间码越小压力越大 
        /// </summary>
        /// <value>The time between updates.</value>
        public TimeSpan TimeBetweenUpdates
        {
            get { return m_timeBetweenUpdates; }
            set
            {
                m_timeBetweenUpdates = value;
                // During construction the provider does not exist yet, so the value is only stored
                // here and ReinitializeWatcher copies it into the new provider.
                if (m_compass != null)
                {
                    m_compass.TimeBetweenUpdates = value;
                }
            }
        }

        /// <summary>
        /// 防止晃动导致地图方向反复变化。若禁止该设置，则地图会产生明显的抖动。
        /// </summary>
        /// <value><c>true</c> if [resist wobble]; otherwise, <c>false</c>.</value>
        public bool ResistWobble { get; set; }

        /// <summary>
        /// Kept apart from the provider so the interval survives provider recreation.
        /// </summary>
        private TimeSpan m_timeBetweenUpdates;
        /// <summary>
        /// Running mean of the deviations now held in m_angleQueue; ClearData resets it to 0.
        /// </summary>
        private float m_averageAngle;

        /// <summary>
        /// Gets a value that indicates whether Compass data is supported on the device.
        /// </summary>
        /// <value>A value that indicates whether Compass data is supported on the device. <c>true</c> if Compass data is supported on the device; otherwise, <c>false</c>.</value>
        public static readonly bool IsSupported;

        /// <summary>
        /// Hardware support is read once, and CreateWatcher picks the provider type from this
        /// value.
        /// </summary>
        static CompassService()
        {
            IsSupported = Microsoft.Devices.Sensors.Compass.IsSupported;
        }

        /// <summary>
        /// 使用默认时间间隔创建指南针服务
        /// </summary>
        /// <remarks>默认初始化指南针使用的时间间隔码为200毫秒</remarks>
        public CompassService()
            : this(TimeSpan.FromMilliseconds(200))
        {

        }

        /// <summary>
        /// 角度值序队列
        /// </summary>
        private Queue<float> m_angleQueue = new Queue<float>();

        /// <summary>
        /// 使用特定的校准时间指南针构造函数
        /// </summary>
        /// <param name="timeBetweenUpdates">
        /// 校准时间
        /// <paramref name="timeBetweenUpdates"/>
        /// </param>
        public CompassService(TimeSpan timeBetweenUpdates)
        {
            // Order matters: the property is set while m_compass is still null, and
            // ReinitializeWatcher then reads it back for the new provider.
            TimeBetweenUpdates = timeBetweenUpdates;
            ResistWobble = true;
            ReinitializeWatcher();
        }

        /// <summary>
        /// 开始指南针更新操作
        /// </summary>
        public void Start()
        {
            // Needs a provider; after DisposeWatcher, ReinitializeWatcher must run before Start or
            // Stop, which dereference m_compass.
            Running = true;
            ClearData();
            m_compass.Start();
            RaiseStartted();
        }

        /// <summary>
        /// 停止指南针更新操作
        /// </summary>
        public void Stop()
        {
            m_compass.Stop();
            Running = false;
            ClearData();
            RaiseStopped();
        }

        /// <summary>
        /// 重新创建指南针提供程序并导入所需的指南针属性
        /// </summary>
        public void ReinitializeWatcher()
        {
            // The old provider is disposed before its replacement is built, and the sample window
            // is cleared because its deviations were measured against earlier readings.
            DisposeWatcher();
            ClearData();
            CreateWatcher();
            m_compass.TimeBetweenUpdates = this.TimeBetweenUpdates;
            m_compass.Calibrate += this.OnCalibrate;
            m_compass.CurrentValueChanged += this.OnCurrentValueChanged;
            // Lets the provider be rebuilt mid-run: a running service restarts the new provider
            // without changing Running or raising Startted.
            if (Running)
            {
                m_compass.Start();
            }
            
        }

        /// <summary>
        /// 销毁指南针提供者
        /// </summary>
        public void DisposeWatcher()
        {
            // Nulling the field makes a second call do nothing.
            if (m_compass != null)
            {
                m_compass.Dispose();
                m_compass = null;
            }
        }

        private void OnCurrentValueChanged(object sender, SensorReadingEventArgs<CompassReading> e)
        {
            // ActualAngle follows every reading, whether or not the filter below publishes it.
            ActualAngle = (float)e.SensorReading.TrueHeading;
            // The map turns opposite to the heading: a heading of 30 gives 330.
            float estimateAngle = 360 - ActualAngle;
            // 横向显示时地图位置纠正
            switch (GlobalPhoneResource.PageOrientation)
            {
                // No wrapping is applied, so values can leave 0..360: heading 30 in LandscapeLeft
                // gives 330 - 90 = 240, and heading 0 in LandscapeRight gives 360 + 90 = 450.
                case PageOrientation.LandscapeLeft:
                    estimateAngle -= 90;
                    break;

                case PageOrientation.LandscapeRight:
                    estimateAngle += 90;
                    break;
                default:
                    break;
            }

            // Threshold for the averaged deviation, as opposed to TOLERABLY_ANGLE (7), which
            // applies to a single reading.
            const float SHOCK_ANGLE = 5.0f;
            bool shouldUpdateAngle = false;
            float tAngle;
            if (ResistWobble)
            {
                // The result of MinusDegree180 on the current DestAngle and the new estimate is
                // treated as the deviation for this reading.
                tAngle = MathHelperElnodor.MinusDegree180(DestAngle, estimateAngle);
                // A deviation of 7 or more is followed at once, and the window is cleared below.
                if (tAngle >= TOLERABLY_ANGLE)
                {
                    DestAngle = estimateAngle;
                    AntiAngle = 360 - DestAngle;
                    shouldUpdateAngle = true;
                }
                else
                {
                    // Captured before Enqueue, so it counts only the earlier samples.
                    int queueCount = m_angleQueue.Count;
                    m_angleQueue.Enqueue(tAngle);
                    if (queueCount < ANGLE_SAMPLE_COUNT)
                    {
                        // Incremental mean while the window fills: an average of 2 over 3 samples
                        // plus a new 6 gives (2*3+6)/4 = 3. Nothing is published until ten samples
                        // are held.
                        m_averageAngle = (m_averageAngle * queueCount + tAngle) / (queueCount + 1);
                    }
                    else
                    {
                        // The queue briefly holds 11 items; dropping the oldest keeps it at 10.
                        // Average 4, oldest 2, newest 8 gives (40-2+8)/10 = 4.6.
                        float lostAngle = m_angleQueue.Dequeue();
                        m_averageAngle = (m_averageAngle * ANGLE_SAMPLE_COUNT - lostAngle + tAngle) / ANGLE_SAMPLE_COUNT;
                        // Strictly greater: an average of exactly 5 does not publish.
                        if (m_averageAngle > SHOCK_ANGLE)
                        {
                            DestAngle = estimateAngle;
                            AntiAngle = 360 - DestAngle;
                            shouldUpdateAngle = true;
                        }
                    }
                }
            }
            else
            {
                // Every reading is published here, but DestAngle and AntiAngle are left unchanged
                // in this branch.
                shouldUpdateAngle = true;
            }
            if (shouldUpdateAngle)
            {
                // m_averageAngle is not reset, but with an empty queue the next sample's mean is
                // (avg*0 + t)/1 = t, so the stale value drops out.
                m_angleQueue.Clear();
                // 统一角度方向
                CompassAngleChangedEventArgs e1 = new CompassAngleChangedEventArgs();
                // The event carries the orientation-corrected map angle, not AntiAngle.
                e1.Angle = estimateAngle;
                RaiseCompassAngleChanged(e1);
            }
        }

        /// <summary>
        /// Forwards the provider's calibration request without inspecting its arguments.
        /// </summary>
        private void OnCalibrate(object sender, CalibrationEventArgs e)
        {
            RaiseCalibrate();
        }

        private void CreateWatcher()
        {
            if (IsSupported)
            {
                m_compass = new CompassWrapper();
            }
            else
            {
                m_compass = new CompassEmulator();
            }
        }

        private void ClearData()
        {
            m_angleQueue.Clear();
            // Keeps the average consistent with the now-empty queue.
            m_averageAngle = 0f;
        }

        #region 事件

        /// <summary>
        /// 角度发生变化
        /// </summary>
        public event EventHandler<CompassAngleChangedEventArgs> CompassAngleChanged;

        private void RaiseCompassAngleChanged(CompassAngleChangedEventArgs e)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null invocation. The other Raise methods follow the same pattern.
            var ev = CompassAngleChanged;
            if (ev != null)
            {
                ev(this, e);
            }
        }

        /// <summary>
        /// 正在被校准时触发的事件
        /// </summary>
        public event EventHandler Calibrate;

        private void RaiseCalibrate()
        {
            var ev = Calibrate;
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 当指南针开始被创建时触发的事件
        /// </summary>
        public event EventHandler Startted;

        /// <summary>
        /// Raised after the provider has been started.
        /// </summary>
        private void RaiseStartted()
        {
            var ev = Startted;
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 指南针停止时触发的事件
        /// </summary>
        public event EventHandler Stopped;

        /// <summary>
        /// Raised after the provider has stopped and the window has been cleared.
        /// </summary>
        private void RaiseStopped()
        {
            var ev = Stopped;
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
