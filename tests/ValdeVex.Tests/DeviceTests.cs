using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Windows;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Device.Compass;
using Elnodor.WindowsPhone.Device.Location;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// GPS and compass jobs of ElnodorWindowsPhoneDevice, fed through the phone stand-in's watcher
    /// and compass (which are static, shared devices, and the watcher reports through the
    /// dispatcher: keep every test that feeds them or pumps the dispatcher in this collection).
    /// </summary>
    [Collection("Device")]
    public class DeviceTests
    {
        /// <summary>Map units per degree: 1/2560 arc-second.</summary>
        private const double UNITS = 3600 * 2560;

        public DeviceTests()
        {
            GeoCoordinateWatcher.DevicePermission = GeoPositionPermission.Granted;
            GeoCoordinateWatcher.FeedStatus(GeoPositionStatus.NoData);
            GlobalPhoneResource.PageOrientation = PageOrientation.PortraitUp;
        }

        [Fact]
        public void FixReachesPositionAfterConsentAndComesOutShiftedIntoMapUnits()
        {
            var service = new LocationService();
            var results = new List<LocationServiceUseResult>();
            var starts = new List<ActSource>();
            service.Startted += (o, e) => starts.Add(e.Source);

            // Nobody answers the consent prompt: a refusal.
            Assert.False(service.UseLocationService(results.Add));
            service.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            Assert.True(service.UseLocationService(results.Add));
            // The watcher's first status comes after Start, through the dispatcher.
            Deployment.Current.Dispatcher.Pump();
            Assert.Equal(new[] { LocationServiceUseResult.UserDenail, LocationServiceUseResult.Success }, results);
            Assert.Equal(new[] { ActSource.User }, starts);
            Assert.True(service.LocationServiceEnabled);
            Assert.True(service.GPSEnabled);

            GeoCoordinateWatcher.FeedPosition(new GeoCoordinate(39.915, 116.404));
            Assert.Equal(GeoPositionStatus.Ready, service.Status);
            Assert.Equal(116.404, service.Position.Location.Longitude);

            // Published WGS-84 -> GCJ-02 value for this point: 116.41024449916938, 39.91640428150164.
            int longitude, latitude;
            MarsToEarth.ConvertToEarth(service.Position.Location, out longitude, out latitude);
            Assert.InRange(longitude, 116.41024449916938 * UNITS - 250, 116.41024449916938 * UNITS + 250);
            Assert.InRange(latitude, 39.91640428150164 * UNITS - 250, 39.91640428150164 * UNITS + 250);
            Assert.Equal(longitude, MarsToEarth.Coordinate.X);

            // Switched off, the encrypter hands back the same units unshifted and says so.
            var plain = new HWInfoWrapperGPSEncrypt { Enabled = false };
            Assert.False(plain.TryConvertToMarCoordinate(service.Position.Location, out longitude, out latitude));
            Assert.Equal(Math.Round(39.915 * UNITS), latitude);

            service.UnuseLocationService();
            Assert.False(service.LocationServiceEnabled);
            Assert.True(service.Position.Location.IsUnknown);
        }

        [Fact]
        public void DisabledDeviceIsRetriedUpToRestartMaxThenStoppedWithNoData()
        {
            var service = new LocationService { RestartMax = 3 };
            service.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            var results = new List<LocationServiceUseResult>();
            int disabledReports = 0;
            service.StatusChanged += (o, e) => disabledReports += e.Status == GeoPositionStatus.Disabled ? 1 : 0;
            LocationServiceStoppedEventArgs stopped = null;
            service.Stopped += (o, e) => stopped = e;

            GeoCoordinateWatcher.FeedStatus(GeoPositionStatus.Disabled);
            service.UseLocationService(results.Add);
            while (Deployment.Current.Dispatcher.Pump() > 0)
            {
            }

            Assert.Equal(3, disabledReports);
            Assert.Equal(new[] { LocationServiceUseResult.NoData }, results);
            Assert.Equal(LocationServiceUseResult.NoData, stopped.Reason);
            Assert.Equal(ActSource.FromGPS, stopped.Source);
            Assert.False(service.GPSEnabled);
        }

        [Fact]
        public void ReadyWithPermissionDeniedAlertsAndStopsWithSystemDenial()
        {
            var service = new LocationService();
            service.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            bool alerted = false;
            service.PermissionDenied += (o, e) => alerted = true;
            LocationServiceStoppedEventArgs stopped = null;
            service.Stopped += (o, e) => stopped = e;
            service.UseLocationService();

            GeoCoordinateWatcher.DevicePermission = GeoPositionPermission.Denied;
            GeoCoordinateWatcher.FeedStatus(GeoPositionStatus.Ready);

            Assert.True(alerted);
            Assert.Equal(LocationServiceUseResult.SystemDenial, stopped.Reason);
            Assert.False(service.GPSEnabled);
        }

        [Fact]
        public void CompassTurnsMapAgainstHeadingAndResistsWobble()
        {
            var compass = new CompassService();
            var angles = new List<float>();
            compass.CompassAngleChanged += (o, e) => angles.Add(e.Angle);
            compass.Start();

            Compass.FeedHeading(30);
            // 2 degrees off the shown angle: held back.
            Compass.FeedHeading(28);
            // A steady 6 degrees moves the map once ten samples average above 5.
            for (int i = 0; i < 9; i++)
            {
                Compass.FeedHeading(24);
            }
            Assert.Equal(new float[] { 330 }, angles);
            Compass.FeedHeading(24);
            Assert.Equal(new float[] { 330, 336 }, angles);
            // The map's direction is the reverse of that turn.
            Assert.Equal(24, compass.AntiAngle);

            // Landscape turns the map a further quarter; without anti-wobble every reading counts.
            GlobalPhoneResource.PageOrientation = PageOrientation.LandscapeLeft;
            compass.ResistWobble = false;
            Compass.FeedHeading(350);
            Assert.Equal(-80, angles[2]);
            compass.Stop();
        }
    }
}
