/*
 * Strongly typed user-scoped settings: each property reads and writes its own key in the
 * ApplicationSettingsBase store, starting from the default given beside it, and Default hands out
 * one shared synchronized instance.
 */
using System.Configuration;

namespace RoundSlicer.App.Properties
{
	/// <summary>
	/// The user settings of RoundSlicer, kept across runs.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the instance so that reads and writes made from several threads are
		/// serialized.
		/// </summary>
		private static readonly Settings s_default = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return s_default;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("5")]
		public int SplitCount
		{
			get
			{
				return (int)this["SplitCount"];
			}
			set
			{
				this["SplitCount"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("3")]
		public int Threshold
		{
			get
			{
				return (int)this["Threshold"];
			}
			set
			{
				this["Threshold"] = value;
			}
		}

		/// <summary>
		/// FormOption edits this value with the current SplitCount as its lower bound and 255 as
		/// its upper bound.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue("10")]
		public int MaxSplitCount
		{
			get
			{
				return (int)this["MaxSplitCount"];
			}
			set
			{
				this["MaxSplitCount"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool EraseAfterSplit
		{
			get
			{
				return (bool)this["EraseAfterSplit"];
			}
			set
			{
				this["EraseAfterSplit"] = value;
			}
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LicenseKeyHash
		{
			get
			{
				return (string)this["LicenseKeyHash"];
			}
			set
			{
				this["LicenseKeyHash"] = value;
			}
		}
	}
}
