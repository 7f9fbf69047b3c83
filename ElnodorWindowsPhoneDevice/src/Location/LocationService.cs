/*
 * Manages one geo-coordinate watcher for the app and keeps two states apart: whether location use
 * is enabled (consented) and whether the watcher is running. UseLocationService asks
 * LocationServiceApplyAlert subscribers for consent and then starts the watcher. The watcher's
 * status events drive OnStatusChanged, which restarts on Disabled, reports success on Initializing
 * and stops on a denied Ready. A one-shot result callback receives whichever outcome comes first.
 * AppDeactivated disposes the watcher, and AppActivated rebuilds it and resumes if location use is
 * enabled.
 */
using System;
using System.Device.Location;
using Elnodor.WindowsPhone.Device;
using Elnodor.WindowsPhone.Location;

namespace Elnodor.WindowsPhone.Device.Location
{
    //位置情報サービスを一元管理するクラス
    public class LocationService
    {
        /// <summary>
        /// Limit on Disabled statuses per run: with the default 5, the first four Disabled reports
        /// restart the watcher and the fifth stops the run with NoData.
        /// </summary>
        private int m_restartMax = 5;
        
        private IGPSEncrypter m_encrypter;
        /// <summary>
        /// Replaced on every ReinitializeWatcher and set to null by AppDeactivated until the next
        /// activation or start rebuilds it.
        /// </summary>
        private IGeoCoordinateWatcher m_watcher;
        //現在の時刻に取得した座標情報を返すコールバック関数
        private Action<LocationServiceUseResult> m_resultCallback;
        //位置情報の更新トリガー
        private double m_movementThreshold;
        //再起動回数
        private int m_restartCount;
        /// <summary>
        /// True for runs started by UseLocationService and false for resumes from AppActivated, so
        /// PermissionDenied is raised only for runs the user asked for.
        /// </summary>
        private bool m_denailAlert;
        private bool m_locationServiceEnabled;
        private bool m_gpsEnabled;
        /// <summary>
        /// Changed only by Start and Stop, independently of the consent flag above.
        /// </summary>
        private bool m_locationServiceRunning;

        public IGeoCoordinateWatcher GeoCoordinateWatcher { get { return m_watcher; } }

        public int RestartMax
        {
            get { return m_restartMax; }
            set
            {
                // With a limit of 1, the first Disabled status already stops the run, because the
                // count is incremented before the comparison.
                if( value <= 0 )
                throw new ArgumentOutOfRangeException( "value" );

                m_restartMax = value;
            }
        }

        public double MovementThreshold
        {
            get
            {
                return m_movementThreshold;
            }
            set
            {
                if( m_movementThreshold == value )
                    return;

                m_movementThreshold = value;
                // CreateWatcher copies the stored field to each new watcher, so the value survives
                // reinitialization.
                m_watcher.MovementThreshold = value;
            }
        }

        public bool LocationServiceEnabled
        {
            get
            {
                return m_locationServiceEnabled;
            }
            set
            {
                if( m_locationServiceEnabled == value )
                    return;

                // Consent is recorded first, so UseLocationService skips the prompt and only
                // starts the watcher; because it is called without a callback, any pending
                // callback is discarded.
                if( value )
                {
                    m_locationServiceEnabled = true;
                    RaiseLocationServiceEnabledChanged();
                    UseLocationService();
                }
                else
                {
                    // Stops a running watcher, then clears the flag and raises the change event.
                    UnuseLocationService();
                }
            }
        }
    
        public bool GPSEnabled
        {
            get
            {
                return m_gpsEnabled;
            }
            set
            {
                if( m_gpsEnabled == value )
                    return;

                m_gpsEnabled = value;
                RaiseGPSEnabledChanged();
            }
        }
    
        /// <summary>
        /// Updated from each watcher position event and reset by Stop to an unknown coordinate
        /// stamped with the stop time.
        /// </summary>
        public GeoPosition<GeoCoordinate> Position
        {
            get;
            private set;
        }

        public GeoPositionStatus Status
        {
            get;
            private set;
        }

        public LocationService()
        {
            //現在の衛星データは暗号化されている前提なのでその前提で
            m_encrypter = new HWInfoWrapperGPSEncrypt();

            //位置情報取得オブジェクトを生成する
            ReinitializeWatcher();
        }
    
        /// <summary>
        /// Returns false only when consent is asked for and refused, invoking the callback with
        /// UserDenail at once; otherwise it returns true before any fix, and the callback later
        /// gets Success, NoData, SystemDenial or a stop reason.
        /// </summary>
        public bool UseLocationService( Action<LocationServiceUseResult> resultCallback = null )
        {
            m_resultCallback = resultCallback;

            if( !LocationServiceEnabled )
            {
                // With no subscriber, this counts as a refusal.
                if( RaiseLocationServiceApply() )
                {
                    m_locationServiceEnabled = true;
                    RaiseLocationServiceEnabledChanged();
                }
                else
                {
                    CallResultCallback( LocationServiceUseResult.UserDenail );
                    return false;
                }
            }

            // Calling again while running does not restart the watcher, but the callback has
            // already been replaced above.
            if( !m_locationServiceRunning )
            {
                Start( true, ActSource.User );
            }
            return true;
        }

        public void UnuseLocationService()
        {
            // When nothing is running, no Stopped event is raised and the callback is not invoked.
            if( m_locationServiceRunning )
            {
                Stop( ActSource.User, LocationServiceUseResult.UserStopped );
                CallResultCallback( LocationServiceUseResult.UserStopped );
            }

            if( LocationServiceEnabled )
            {
                m_locationServiceEnabled = false;
                RaiseLocationServiceEnabledChanged();
            }
        }

        public void AppActivated()
        {
            //endAppでwatcherがDisposeされてFSの際の対策
            //endAppされたのがわかっていないような状態だけど、
            //このクラスがWPの仕様書に従ってしまえば大丈夫なはず
            ReinitializeWatcher();

            // Resumes only if consent was given earlier; passing false means a later denial stops
            // the run without raising PermissionDenied.
            if( LocationServiceEnabled )
            {
                Start( false, ActSource.System );
            }
        }

        public void AppDeactivated()
        {
            // Runs even when the service was idle, so Stopped with SystemStopped is raised on
            // every deactivation; Stop uses the watcher, so it comes before DisposeWatcher.
            Stop( ActSource.System, LocationServiceUseResult.SystemStopped );
            CallResultCallback( LocationServiceUseResult.SystemStopped );

            DisposeWatcher();
        }

        /// <summary>
        /// The callback is cleared after its first call, so later outcomes of the same run do not
        /// reach it.
        /// </summary>
        private void CallResultCallback( LocationServiceUseResult resultType )
        {
            if( m_resultCallback != null )
            {
                m_resultCallback( resultType );
                m_resultCallback = null;
            }
        }

        private void CreateWatcher()
        {
            m_watcher = new GeoCoordinateWatcherWrapper( GeoPositionAccuracy.High );
            m_watcher.MovementThreshold = m_movementThreshold;
        }
    
        private void OnStatusChanged( object sender, GeoPositionStatusChangedEventArgs e )
        {
            switch( e.Status )
            {
            case GeoPositionStatus.Disabled:
                //ハードウェアがオフ(端末の所在地目機能ON/OFF オフ)の場合
                m_restartCount++;
                // The same watcher is restarted rather than rebuilt; Start and Stop both reset
                // m_restartCount, so the limit counts per run.
                if( m_restartCount < m_restartMax )
                {
                    m_watcher.Stop();
                    m_watcher.Start();
                }
                else
                {
                    Stop( ActSource.FromGPS, LocationServiceUseResult.NoData );
                    CallResultCallback( LocationServiceUseResult.NoData );
                }
                break;
            case GeoPositionStatus.Initializing:
                // Initializing is taken as success: the callback gets Success before any fix, and
                // GPSEnabled raises GPSEnabledChanged only if it was off.
                GPSEnabled = true;
                CallResultCallback( LocationServiceUseResult.Success );
                break;
            // NoData leaves the run going.
            case GeoPositionStatus.NoData:
                break;
            case GeoPositionStatus.Ready:
                //位置情報が取れないとき（システム側で位置情報をオフにしている）
                GeoPositionPermission p = m_watcher.Permission;
                // A ready watcher with permission is delivering fixes; only a denied one stops.
                if( p != GeoPositionPermission.Denied )
                    break;
                if( p == GeoPositionPermission.Denied
                    && m_denailAlert )
                {
                    RaisePermissionDenied();
                }
                // A denied Ready ends the run whether or not the alert was raised.
                Stop( ActSource.FromGPS, LocationServiceUseResult.SystemDenial );
                CallResultCallback( LocationServiceUseResult.SystemDenial );

                break;
            }
        }

        private void Start( bool denailAlert, ActSource source )
        {
            m_denailAlert = denailAlert;
            m_locationServiceRunning = true;

            // A watcher disposed by AppDeactivated is rebuilt here before starting.
            m_restartCount = 0;
            if( m_watcher == null )
            {
                ReinitializeWatcher();
            }
            m_watcher.Start();
            RaiseStartted( source );
        }

        private void Stop( ActSource source, LocationServiceUseResult reason )
        {
            m_watcher.Stop();
            Status = GeoPositionStatus.Disabled;
            Position = new GeoPosition<GeoCoordinate>( DateTimeOffset.Now, GeoCoordinate.Unknown );
            m_restartCount = 0;
            // Going through the property raises GPSEnabledChanged, if it was on, before Stopped is
            // raised.
            GPSEnabled = false;
            m_locationServiceRunning = false;
            RaiseStopped( source, reason );
        }

        private void ReinitializeWatcher()
        {
            // The old watcher is disposed before the new one is created, and the handlers below
            // are attached only to the new instance.
            DisposeWatcher();
            CreateWatcher();

            m_watcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>( OnStatusChanged );
            // Mirrors the watcher's status into Status and forwards the event with the watcher as
            // sender.
            m_watcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>( ( object o, GeoPositionStatusChangedEventArgs e ) =>
            {
                this.Status = e.Status;
                if( this.StatusChanged != null )
                    this.StatusChanged( o, e );
            } );
            // Mirrors each position into Position and forwards the event in the same way.
            m_watcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>( ( object o, GeoPositionChangedEventArgs<GeoCoordinate> e ) =>
            {
                this.Position = e.Position;
                if( this.PositionChanged != null )
                    this.PositionChanged( o, e );
            } );
        }

        private void DisposeWatcher()
        {
            if( m_watcher != null )
            {
                m_watcher.Dispose();
                m_watcher = null;
            }
        }

        private void RaisePermissionDenied()
        {
            if( PermissionDenied != null )
            {
                PermissionDenied( this, EventArgs.Empty );
            }
        }

        private void RaiseGPSEnabledChanged()
        {
            if( GPSEnabledChanged != null )
            {
                GPSEnabledChanged( this, EventArgs.Empty );
            }
        }

        private void RaiseStartted( ActSource source )
        {
            if( Startted != null )
            {
                Startted( this, new LocationServiceStarttedEventArgs( source ) );
            }
        }

        private void RaiseStopped( ActSource source, LocationServiceUseResult result )
        {
            if( Stopped != null )
            {
                Stopped( this, new LocationServiceStoppedEventArgs( source, result ) );
            }
        }

        private bool RaiseLocationServiceApply()
        {
            if( LocationServiceApplyAlert != null )
            {
                var e = new LocationServiceApplyEventArgs();
                // All handlers share this args object, so with several subscribers the Apply value
                // set last decides.
                LocationServiceApplyAlert( this, e );
                return e.Apply;
            }
            return false;
        }

        private void RaiseLocationServiceEnabledChanged()
        {
            if( LocationServiceEnabledChanged != null )
            {
                LocationServiceEnabledChanged( this, EventArgs.Empty );
            }
        }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public event EventHandler PermissionDenied;
        public event EventHandler GPSEnabledChanged;
        public event EventHandler<LocationServiceStarttedEventArgs> Startted;
        public event EventHandler<LocationServiceStoppedEventArgs> Stopped;
        public event EventHandler<LocationServiceApplyEventArgs> LocationServiceApplyAlert;
        public event EventHandler LocationServiceEnabledChanged;
    }

    /// <summary>
    /// Carries who started the run: User for UseLocationService, System for a resume from
    /// AppActivated.
    /// </summary>
    public class LocationServiceStarttedEventArgs : EventArgs
    {
        public ActSource Source { get; private set; }

        public LocationServiceStarttedEventArgs( ActSource source )
        {
            Source = source;
        }
    }

    /// <summary>
    /// Outcomes passed to the one-shot result callback and carried in Stopped.
    /// </summary>
    public enum LocationServiceUseResult
    {
        Success,
        UserDenail,
        SystemDenial,
        UserStopped,
        SystemStopped,
        NoData
    }

    public interface IGPSEncrypter
    {
        bool Enabled { get; set; }
        event EventHandler OffsetUpdated;
        /// <summary>
        /// The bool reports whether conversion succeeded, and the two ints receive the converted
        /// longitude and latitude.
        /// </summary>
        bool TryConvertToMarCoordinate( GeoCoordinate source, out int longitude, out int latitude );
    }
}
