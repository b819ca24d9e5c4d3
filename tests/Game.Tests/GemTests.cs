using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Client;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules under the gem and rune jobs: how the gem inventory sorts, which gems may be picked for a
	// fusion, what an option change shows next to the previous option (a refused one keeps the gem), what
	// the rune status tables give by grade and level, and what rune materials are worth (at most 8 of them).
	public class GemTests : IDisposable
	{
		readonly GameObject holder;
		readonly GlobalData tables;

		public GemTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			// An inactive holder: the components' Awake does not run.
			holder = new GameObject("Holder");
			holder.SetActive(false);
			tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;

			Gem(850101, grade: 1, element: 2);
			Gem(850102, grade: 2, element: 1);
			Gem(850104, grade: 4, element: 3);
			tables.gemSkillAttributesMap[1] = new GlobalData.GemSkillAttribute(1, 0.01f, 0.02f, 0.03f, 0.04f, 0.05f, 0.06f, 0.07f);
			tables.gemSkillAttributesMap[2] = new GlobalData.GemSkillAttribute(2, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f);

			// Fire and water runes of grade 1 (low table) and a fire rune of grade 2 (middle table).
			tables.runeInfoAttributeMap[920101] = new GlobalData.RuneInfoAttribute(920101, "Rune_Fire1", 1, (int)Attackable.MonsterElement.Fire, 1, 0, 0, 0, 0, "", "");
			tables.runeInfoAttributeMap[920102] = new GlobalData.RuneInfoAttribute(920102, "Rune_Water1", 1, (int)Attackable.MonsterElement.Water, 2, 0, 0, 0, 0, "", "");
			tables.runeInfoAttributeMap[920201] = new GlobalData.RuneInfoAttribute(920201, "Rune_Fire2", 2, (int)Attackable.MonsterElement.Fire, 1, 0, 0, 0, 0, "", "");
			tables.runeStatueLowAttributeMap[1] = new GlobalData.RuneStatusAttribute(1, 10, 1, 50, 1, 100, 40, 50);
			tables.runeStatueLowAttributeMap[2] = new GlobalData.RuneStatusAttribute(2, 15, 2, 75, 2, 200, 80, 100);
			tables.runeStatueMiddleAttributeMap[1] = new GlobalData.RuneStatusAttribute(1, 20, 2, 100, 2, 150, 60, 120);
			tables.runeStatueHighAttributeMap[1] = new GlobalData.RuneStatusAttribute(1, 40, 4, 200, 4, 300, 90, 400);
		}

		public void Dispose()
		{
			GlobalData.instance = null;
			GHGlobal.instance = null;
			ServerMessage.instance = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		void Gem(int id, int grade, int element)
		{
			tables.gemAttributesMap[id] = new GlobalData.GemInfoAttribute(id, grade, 1, 0, element, 0.05f, 100 * grade, "Gem" + id, "Gem {0}");
		}

		GemInventorySlotData Slot(long uid, int id, int optionType = 1, int optionLev = 1)
		{
			return new GemInventorySlotData(tables.gemAttributesMap[id], id, 1, optionType, optionLev, uid);
		}

		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// GemSortPopup's four orders (GemInventoryUI.StartSort): grade high to low, low to high, newest
		// (highest uid) first, element type ascending.
		[Theory]
		[InlineData("GradeHigh_Comparer", new long[] { 3, 1, 2 })]
		[InlineData("GradeLow_Comparer", new long[] { 2, 1, 3 })]
		[InlineData("Obtain_Comparer", new long[] { 3, 2, 1 })]
		[InlineData("Attribute_Comparer", new long[] { 1, 2, 3 })]
		public void GemInventory_SortsByTheChosenKey(string comparer, long[] expected)
		{
			// uid 1: grade 2 fire (1), uid 2: grade 1 ice (2), uid 3: grade 4 (3).
			List<GemInventorySlotData> gems = new List<GemInventorySlotData> { Slot(2, 850101), Slot(1, 850102), Slot(3, 850104) };
			Type type = typeof(GemInventoryUI).GetNestedType(comparer, BindingFlags.NonPublic);
			gems.Sort((IComparer<GemInventorySlotData>)Activator.CreateInstance(type));

			Assert.Equal(expected, gems.Select(g => g.itemUID).ToArray());
		}

		// GemInventoryUI.SelectedBox: a fusion takes at most five gems, all of the first pick's grade, and
		// never a grade-4 gem; a refused pick leaves the selection as it was.
		[Theory]
		[InlineData(5, 850101, 850101)]
		[InlineData(1, 850101, 850102)]
		[InlineData(0, 0, 850104)]
		public void GemFusion_RefusesAPickOutsideTheRules(int selected, int selectedID, int pickedID)
		{
			GemInventoryUI inventory = holder.AddComponent<GemInventoryUI>();
			List<GemInventorySlotData> selection = Field<List<GemInventorySlotData>>(inventory, "selectedGemItems");
			for (int i = 0; i < selected; ++i)
				selection.Add(Slot(10 + i, selectedID));
			GemItemBox box = holder.AddComponent<GemItemBox>();
			box.item = Slot(99, pickedID);

			inventory.SelectedBox(box);

			Assert.Equal(selected, selection.Count);
			Assert.DoesNotContain(box.item, selection);
		}

		// ChangeGemOptionWindow.RefreshUI: the first change shows the new option in B1 beside the current
		// one (A1); each later change moves B1's option to A1 and shows the newest in B1.
		[Fact]
		public void GemOptionChange_KeepsThePreviousOptionBesideTheNewest()
		{
			ChangeGemOptionWindow window = holder.AddComponent<ChangeGemOptionWindow>();
			UILabel a1 = new GameObject("A1").AddComponent<UILabel>();
			UILabel b1 = new GameObject("B1").AddComponent<UILabel>();
			a1.text = "current";
			b1.text = string.Empty;
			SetField(window, "m_textCurrentOptionA1", a1);
			SetField(window, "m_textCurrentOptionB1", b1);

			window.RefreshUI(Slot(1, 850101, optionType: 1, optionLev: 2));
			string first = b1.text;
			Assert.Equal("current", a1.text);
			Assert.NotEqual(string.Empty, first);

			window.RefreshUI(Slot(1, 850101, optionType: 2, optionLev: 3));
			Assert.Equal(first, a1.text);
			Assert.NotEqual(first, b1.text);
		}

		// MenuMainCastle.ChangeGemOptionCB: a refused option change (an error reply that carries no gem)
		// leaves the gem in the inventory as it was.
		[Fact]
		public void GemOptionChange_RefusedKeepsTheGem()
		{
			GemInventorySlotData gem = Slot(507, 850101, optionType: 2, optionLev: 4);
			GHGlobal.inventoryGemUIDMap[507] = gem;
			Server.MsgStruct.SMESSAGE_RESULT_OPTIONCHANGE_GEM reply = new Server.MsgStruct.SMESSAGE_RESULT_OPTIONCHANGE_GEM();
			reply.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			reply.eidPrevGemUID = 507;
			MenuMainCastle castle = holder.AddComponent<MenuMainCastle>();
			// The refusal goes the native way here (no menu popups); its answer hides ServerMessage's overlays.
			GHGlobal.instance = holder.AddComponent<GHGlobal>();
			ServerMessage.instance = holder.AddComponent<ServerMessage>();
			SetField(ServerMessage.instance, "gHGlobal", GHGlobal.instance);
			foreach (string overlay in new[] { "endGameWindow", "reConnectBtn", "ServerConnectWaitIcon" })
			{
				GameObject part = new GameObject(overlay);
				part.transform.parent = holder.transform;
				SetField(ServerMessage.instance, overlay, overlay == "ServerConnectWaitIcon" ? part.AddComponent<UIFilledSprite>() : part);
			}

			typeof(MenuMainCastle).GetMethod("ChangeGemOptionCB", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(castle, new object[] { reply.ToByte() });

			Assert.Same(gem, GHGlobal.inventoryGemUIDMap[507]);
			GHGlobal.inventoryGemUIDMap.Remove(507);
		}

		// StringConverter reads the rune status table of the rune's grade (1 low, 2 middle, 3 high) at its
		// level; other grades give 0.
		[Theory]
		[InlineData(1, 2, 200, 80, 100)]
		[InlineData(2, 1, 150, 60, 120)]
		[InlineData(3, 1, 300, 90, 400)]
		[InlineData(4, 1, 0, 0, 0)]
		public void RuneStatusTables_ByGradeAndLevel(int grade, int level, int nextExp, int foodExp, int sell)
		{
			Assert.Equal(nextExp, StringConverter.ConvertRuneNextExp(grade, level));
			Assert.Equal(foodExp, StringConverter.ConvertRuneFoodExp(grade, level));
			Assert.Equal(sell, StringConverter.ConvertRuneSellPrice(grade, level));
		}

		// RuneSortPopup's orders (RuneInventory.StartSort): grade high to low, level high to low, name (the
		// localized grade/element prefix and status suffix) ascending, element by descending value.
		[Theory]
		[InlineData("Grade_Comparer", new long[] { 2, 3, 1 })]
		[InlineData("Level_Comparer", new long[] { 3, 1, 2 })]
		[InlineData("Name_Comparer", new long[] { 1, 3, 2 })]
		[InlineData("Attribute_Comparer", new long[] { 3, 2, 1 })]
		public void RuneInventory_SortsByTheChosenKey(string comparer, long[] expected)
		{
			// eid 1: fire grade 1 level 2, eid 2: water grade 3 level 1, eid 3: nature grade 2 level 3.
			tables.runeInfoAttributeMap[920301] = new GlobalData.RuneInfoAttribute(920301, "Rune_Water3", 3, (int)Attackable.MonsterElement.Water, 1, 0, 0, 0, 0, "", "");
			tables.runeInfoAttributeMap[920203] = new GlobalData.RuneInfoAttribute(920203, "Rune_Nature2", 2, (int)Attackable.MonsterElement.Nature, 1, 0, 0, 0, 0, "", "");
			List<DATA_RUNE_INFO> runes = new List<DATA_RUNE_INFO>
			{
				new DATA_RUNE_INFO { eid = 2, cid = 920301, iLevel = 1 },
				new DATA_RUNE_INFO { eid = 1, cid = 920101, iLevel = 2 },
				new DATA_RUNE_INFO { eid = 3, cid = 920203, iLevel = 3 },
			};
			Type type = typeof(RuneInventory).GetNestedType(comparer, BindingFlags.NonPublic);
			runes.Sort((IComparer<DATA_RUNE_INFO>)Activator.CreateInstance(type));

			Assert.Equal(expected, runes.Select(r => r.eid).ToArray());
		}

		// GHGlobal.RemoveRunes_Slow (a reward taking runes back): at most count runes of the cid go.
		[Theory]
		[InlineData(1, 1)]
		[InlineData(5, 0)]
		[InlineData(0, 2)]
		public void RemoveRunes_TakesAtMostTheCount(int count, int left)
		{
			GHGlobal global = holder.AddComponent<GHGlobal>();
			GHGlobal.inventoryRuneUIDMap.Clear();
			GHGlobal.inventoryRuneUIDMap[1] = new DATA_RUNE_INFO { eid = 1, cid = 920101, iLevel = 1 };
			GHGlobal.inventoryRuneUIDMap[2] = new DATA_RUNE_INFO { eid = 2, cid = 920101, iLevel = 1 };
			GHGlobal.inventoryRuneUIDMap[3] = new DATA_RUNE_INFO { eid = 3, cid = 920102, iLevel = 1 };
			try
			{
				global.RemoveRunes_Slow(920101, count);

				Assert.Equal(left, GHGlobal.inventoryRuneUIDMap.Values.Count(r => r.cid == 920101));
				Assert.True(GHGlobal.inventoryRuneUIDMap.ContainsKey(3));
			}
			finally
			{
				GHGlobal.inventoryRuneUIDMap.Clear();
			}
		}

		RuneEnchantInventory EnchantWindow(int targetCid, out List<RuneItem> selection)
		{
			RuneEnchantInventory window = holder.AddComponent<RuneEnchantInventory>();
			SetField(window, "targetRuneItem", new DATA_RUNE_INFO { cid = targetCid, iLevel = 1 });
			SetField(window, "sumExp", new GameObject("SumExp").AddComponent<TextMesh>());
			GameObject confirm = new GameObject("BtnConfirm");
			confirm.AddComponent<BoxCollider>();
			new GameObject("Background").AddComponent<UISprite>().transform.parent = confirm.transform;
			new GameObject("Icon").AddComponent<UISprite>().transform.parent = confirm.transform;
			GameObject text = new GameObject("Text");
			text.AddComponent<MeshRenderer>();
			text.AddComponent<MaterialConfig>();
			text.transform.parent = confirm.transform;
			SetField(window, "btnConfirm", confirm);
			selection = Field<List<RuneItem>>(window, "selectedRuneItems");
			return window;
		}

		RuneItem Material(int cid, int level)
		{
			RuneItem rune = holder.AddComponent<RuneItem>();
			rune.item = new DATA_RUNE_INFO { cid = cid, iLevel = level };
			return rune;
		}

		// RuneEnchantInventory.RefreshMaterialRune: each material gives the food experience of its grade and
		// level, one and a half times (truncated) when it shares the target's element (with each case's
		// material goes a water rune of level 2: 80); the total shows and the confirm button works only
		// with a material picked.
		[Theory]
		[InlineData(920101, 0, 0, false)]
		[InlineData(920101, 920102, 40 + 80, true)]
		[InlineData(920101, 920101, 60 + 80, true)]
		[InlineData(920201, 920201, 90 + 80, true)]
		public void RuneEnchant_SumsTheMaterialsExperience(int targetCid, int materialCid, int total, bool canConfirm)
		{
			List<RuneItem> selection;
			RuneEnchantInventory window = EnchantWindow(targetCid, out selection);
			if (materialCid != 0)
			{
				selection.Add(Material(materialCid, 1));
				selection.Add(Material(920102, 2));
			}

			typeof(RuneEnchantInventory).GetMethod("RefreshMaterialRune", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);

			Assert.EndsWith(" : " + total.ToString("n0"), Field<TextMesh>(window, "sumExp").text);
			Assert.Equal(canConfirm, Field<GameObject>(window, "btnConfirm").GetComponent<Collider>().enabled);
		}

		// RuneEnchantInventory.SelectedBox: a ninth material is refused.
		[Fact]
		public void RuneEnchant_TakesAtMostEightMaterials()
		{
			List<RuneItem> selection;
			RuneEnchantInventory window = EnchantWindow(920101, out selection);
			for (int i = 0; i < 8; ++i)
				selection.Add(Material(920102, 1));
			RuneItem ninth = Material(920102, 1);

			window.SelectedBox(ninth);

			Assert.Equal(8, selection.Count);
			Assert.DoesNotContain(ninth, selection);
		}
	}
}
