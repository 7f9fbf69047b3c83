/*
 * Builds isolated-storage paths for view unit files under a versioned root folder, and creates or
 * deletes those folders. Every path extension starts from the static ViewRootPath, so SetVersion
 * or CreateNewVersion must run before any path is built. The folder name is "View" followed by the
 * version number.
 */
#region Using Directives

using System.IO;
using System.IO.IsolatedStorage;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.IO;

#endregion Using Directives

namespace Elnodor.LBS.View.IO
{
	public static class ViewIOExtension
	{
		#region Constants

		private const string VIEW = "View";

		#endregion Constants

		#region Public Properties

		public static string ViewRootPath { get; set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Ignores unitId and returns only the root folder.
		/// </summary>
		public static string ToViewPath(this UnitId unitId)
		{
			return ViewRootPath;
		}

		public static string ToViewLevelPath(this UnitId unitId)
		{
			return string.Format("{0}\\{1}", ViewRootPath, unitId.Level);
		}
		public static string ToViewLevelXPath(this UnitId unitId)
		{
			return string.Format("{0}\\{1}\\{2}", ViewRootPath, unitId.Level, unitId.X);
		}

		/// <summary>
		/// Example: root "View3", Level 2, X 5 and Y 7 give "View3\2\5\7.tuv".
		/// </summary>
		public static string ToFilename(this UnitId unitId)
		{
			return string.Format("{0}\\{1}\\{2}\\{3}.tuv",
				ViewRootPath, unitId.Level, unitId.X, unitId.Y);
		}
		static string GenerateFolder(int version)
		{
			return string.Format("{0}{1}", VIEW, version);
		}
		/// <summary>
		/// Only switches the root path. Unlike CreateNewVersion, it creates no folder.
		/// </summary>
		public static void SetVersion(this int version)
		{
			ViewRootPath = GenerateFolder(version);
		}
		/// <summary>
		/// Does nothing when the folder is absent. It leaves ViewRootPath unchanged, even when
		/// ViewRootPath names this same version.
		/// </summary>
		public static void DeleteOldVersion(this int oldVersion)
		{
			string oldPath = GenerateFolder(oldVersion);
			using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (isoStore.DirectoryExists(oldPath))
				{
					isoStore.DeleteFolders(oldPath);
				}
			}			
		}
		public static void CreateNewVersion(this int newVersion)
		{
			string newPath = GenerateFolder(newVersion);
			using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
			{
				if (!isoStore.DirectoryExists(newPath))
				{
					isoStore.CreateDirectory(newPath);
				}
			}

			// finally, set current view version
			ViewRootPath = newPath;
		}



		#endregion Public Methods
	}
}
