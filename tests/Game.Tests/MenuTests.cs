using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;
using static Server.MsgStruct;

namespace Game.Tests
{
	// The rules under the main menu's jobs: feature flags from the login result, the notice list
	// and its places, the new-item badges, and the options kept in PlayerPrefs under "GHOption".
	public class MenuTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		// A running game (GameSession) keeps its own; they come back after each test.
		readonly GHGlobal running = GHGlobal.instance;
		readonly string settingsPath = Engine.SettingsPath, assetsPath = Engine.AssetsPath;

		public MenuTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			// An inactive holder: GHGlobal's Awake (SDK prefabs, device ids) does not run.
			holder = new GameObject("GHGlobal");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.optionData = new GHGlobal.KeyValueData("GHOption");
			GHGlobal.instance = global;
		}

		public void Dispose()
		{
			GHGlobal.instance = running;
			UnityEngine.Object.DestroyImmediate(holder);
			Engine.SettingsPath = settingsPath;
			Engine.AssetsPath = assetsPath;
		}

		// Only a value of exactly 1 turns a feature on (index 16 gates the change-character
		// button, 12 the menu).
		[Theory]
		[InlineData(1, true)]
		[InlineData(0, false)]
		[InlineData(2, false)]
		public void SetEnableContents_OnlyOneTurnsAFeatureOn(int value, bool on)
		{
			int[] flags = new int[40];
			flags[12] = value;
			flags[16] = value;

			global.SetEnableContents(flags);

			Assert.Equal(on, global.useMenu);
			Assert.Equal(on, global.tranning);
			Assert.False(global.useMail);
		}

		[Fact]
		public void SetEnableContents_ShortListThrows()
		{
			Assert.Throws<IndexOutOfRangeException>(() => global.SetEnableContents(new int[27]));
		}

		static SMESSAGE_RESULT_NOTICE NoticeReply(int nResult, long eid, int place)
		{
			SMESSAGE_RESULT_NOTICE_HEAD head = new SMESSAGE_RESULT_NOTICE_HEAD();
			head.nResult = nResult;
			byte[] bytes = head.ToByte();
			if (nResult != 10)
			{
				int position = 0;
				NOTICE notice = new NOTICE(new byte[64], ref position);
				notice.eid = eid;
				notice.nPlace = place;
				notice.strTitle = notice.strContents = notice.strBannerURL = notice.strWebURL = notice.strText = "n" + eid;
				bytes = bytes.Concat(notice.ToByte()).ToArray();
			}
			return new SMESSAGE_RESULT_NOTICE(bytes);
		}

		// What ServerMessage's receive switch does with RESULT_NOTICE_LIST (internal to the game).
		void TakeNoticeList(SMESSAGE_RESULT_NOTICE reply)
		{
			typeof(GHGlobal).GetMethod("TakeNoticeList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(global, new object[] { reply });
		}

		// Notices are kept until the end mark (nResult 10); the popup waits only when one of them
		// is for the main game (place 0).
		[Theory]
		[InlineData(0, true)]
		[InlineData(1, false)]
		public void TakeNoticeList_ListEndsWithTenAndPlaceZeroWaitsForThePopup(int place, bool waits)
		{
			TakeNoticeList(NoticeReply(1, 7, place));
			Assert.Empty(global.noticeInfos);

			TakeNoticeList(NoticeReply(10, 0, 0));

			Client.NoticeInfo info = Assert.Single(global.noticeInfos);
			Assert.Equal(7, info.uid);
			Assert.Equal(place, info.place);
			Assert.Equal("n7", info.title);
			Assert.Equal(waits, global.ingWaitNoticeUI);
		}

		// Volumes are clamped to 0..1 and kept in the options as text.
		[Theory]
		[InlineData(-0.5f, 0f)]
		[InlineData(0.25f, 0.25f)]
		[InlineData(1.5f, 1f)]
		public void SoundVolumes_AreClampedAndStored(float set, float kept)
		{
			global.EffectSoundVolume = set;
			global.BGSoundVolume = set;

			Assert.Equal(kept, global.EffectSoundVolume);
			Assert.Equal(kept, global.BGSoundVolume);
			Assert.Equal(kept.ToString(), global.optionData.Get(GHGlobal.OptionCheckBoxType.EfffectVolume, null));
			Assert.Equal(kept.ToString(), global.optionData.Get(GHGlobal.OptionCheckBoxType.BGVolume, null));
		}

		// Saved options come back in a new read of "GHOption" (as the next launch does).
		[Fact]
		public void Options_SavedUnderGHOptionComeBack()
		{
			global.BGSoundVolume = 0.5f;
			global.PushAlertBossRaid = false;
			global.optionData.Save();

			GHGlobal.KeyValueData read = new GHGlobal.KeyValueData("GHOption");

			Assert.Equal("0.5", read.Get(GHGlobal.OptionCheckBoxType.BGVolume, "1"));
			Assert.Equal(false.ToString(), read.Get(GHGlobal.OptionCheckBoxType.PushAlertBossRaid, true.ToString()));
			Assert.Equal("x", read.Get("missing", "x"));
		}

		// The menu's new-item badges keep the ids seen, per alarm type and device, across launches;
		// an id is kept once.
		[Fact]
		public void NewAlarm_IdsAreKeptPerTypeAndDevice()
		{
			GHGlobal.NewAlarm mail = new GHGlobal.NewAlarm("device1", GHGlobal.NewAlarm.AlarmType.Mail);
			mail.AddID(401);
			mail.AddID(401);
			mail.AddID(402);

			Assert.Equal(2, mail.Count);
			Assert.True(new GHGlobal.NewAlarm("device1", GHGlobal.NewAlarm.AlarmType.Mail).Contains(401));
			Assert.False(new GHGlobal.NewAlarm("device1", GHGlobal.NewAlarm.AlarmType.Friend).Contains(401));
			Assert.False(new GHGlobal.NewAlarm("device2", GHGlobal.NewAlarm.AlarmType.Mail).Contains(401));
			Assert.Equal(2, new GHGlobal.NewAlarm("device1", GHGlobal.NewAlarm.AlarmType.Mail).Count);
		}

		// A broken save (a key without its value) is dropped rather than misread.
		[Fact]
		public void Options_OddLengthSaveIsDropped()
		{
			PlayerPrefsX.SetStringArray("GHOption", new string[] { GHGlobal.OptionCheckBoxType.BGVolume, "0.5", "orphan" });

			GHGlobal.KeyValueData read = new GHGlobal.KeyValueData("GHOption");

			Assert.Equal("1", read.Get(GHGlobal.OptionCheckBoxType.BGVolume, "1"));
		}

		// UIConfirmWindow: shown while up (its own collider among those it saves) and closed, it gives
		// every other collider back its enabled state.
		[Fact]
		public void ConfirmWindow_ClosingRestoresEachCollider()
		{
			GameObject window = new GameObject("UIConfirmWindow");
			new GameObject("YesButtonSet").transform.parent = window.transform;
			new GameObject("YesNoButtonSet").transform.parent = window.transform;
			new GameObject("ConfirmText").AddComponent<TextMesh>().transform.parent = window.transform;
			window.AddComponent<BoxCollider>();
			UIConfirmWindow dialog = window.AddComponent<UIConfirmWindow>();
			BoxCollider off = new GameObject("Off").AddComponent<BoxCollider>(), on = new GameObject("On").AddComponent<BoxCollider>();
			off.enabled = false;
			Engine.RunFrame();
			window.SetActive(true);

			dialog.ShowMessage("?", UIConfirmWindow.ConfirmType.Ok, new GameObject("Receiver"));
			Assert.False(on.enabled);
			dialog.OnClickConfirm();

			Assert.False(off.enabled);
			Assert.True(on.enabled);
			foreach (GameObject go in new[] { window, off.gameObject, on.gameObject })
				UnityEngine.Object.DestroyImmediate(go);
		}
	}
}
