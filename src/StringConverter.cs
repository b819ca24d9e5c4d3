/*
 * Static helpers that turn game values (enums, integer codes, levels and seconds) into display
 * text, sprite names, colors and stat numbers for the UI. Most pass a fixed key to GetLoc.Get and
 * return the localized result. Localize alone falls back to a built-in two-language table while
 * GetLoc's dictionary is not ready. The rune helpers pick one of three GlobalData level tables by
 * grade and read one field from the row for the given level. Unknown inputs mostly give an empty
 * string, a default key or zero, sometimes with a log message, and the class keeps no state beyond
 * three constants.
 */
using UnityEngine;

public class StringConverter : MonoBehaviour
{
    public const int MaximumGuageAttackDamege = 3500;
    public const int MaximumGuageHp = 84169;
    public const int MaximumGuageSpeed = 12;

    /// <summary>
    /// Uses GetLoc once its dictionary is initialized. Before that, it reads a fixed table keyed by
    /// the same text, returning Korean when GHGlobal.contryCode is "KR" and English for any other
    /// code.
    /// </summary>
    public static string Localize(string origianlText)
    {
        // The null check lets this run before GetLoc.loc exists, and in that case the local table
        // is the only source of text.
        if (GetLoc.loc != null && GetLoc.loc.IsInitDictionary())
        {
            return GetLoc.Get(origianlText);
        }

        bool isKorean = GHGlobal.contryCode == "KR";
        switch (origianlText)
        {
            case "_Network_Error":
                return (isKorean) ? ("통신 장애") : ("Network Error");
            case "_Network_Error_Msg":
                return (isKorean) ? ("통신환경을 확인해 주세요.") : ("Please have a network environment \nconfirmed.");
            case "사용자 차단":
                return (isKorean) ? ("사용자 차단") : ("User block");
            case "블록된 사용자":
                return (isKorean) ? ("블록된 사용자 입니다.") : ("It is users that are being blocked.");
            case "공지사항":
                return (isKorean) ? ("공지사항") : ("Notice");
            case "업데이트_앱스토어이동":
                return (isKorean) ? ("새 버전이 나왔습니다.\n구글 플레이 스토어로 이동합니다.") : ("There are new updates. \nMove to Google PlayStore.");
            case "점검_타이틀":
                return (isKorean) ? ("점검.") : ("Maintenance");
            case "에러_서버응답없음":
                return (isKorean) ? ("서버의 응답이 없습니다.\n재접속 하시겠습니까?") : ("There is no response from the server. \nDo you want to re-connect?");
            case "재시작":
                return (isKorean) ? ("재시작") : ("Restart");
            case "재접속":
                return (isKorean) ? ("재접속") : ("Reconnect");
            case "종료":
                return (isKorean) ? ("종료") : ("Quit");
            case "확인":
                return (isKorean) ? ("확인") : ("OK");
            case "_확인":
                return (isKorean) ? ("확인") : ("Confirm");
            case "취소":
                return (isKorean) ? ("취소") : ("Cancel");
            case "업데이트":
                return (isKorean) ? ("업데이트") : ("업데이트");
            case "앱이름":
                return (isKorean) ? ("가디언 헌터") : ("Hunter");
            case "안내":
                return (isKorean) ? ("안내") : ("Information");
            case "업데이트 해주세요!":
                return (isKorean) ? ("업데이트 해주세요!") : ("Update please!");
            // Keys not in the table come back unchanged, so the caller shows the key itself.
            default:
                return origianlText;
        }

    }

    /// <summary>
    /// Replaces each single space with a line break, so "A B C" becomes "A\nB\nC". Tabs and other
    /// whitespace are left as they are.
    /// </summary>
    public static string ConvertSpaceToLineEnd(string original)
    {
        return original.Replace(" ", "\n");
    }

    /// <summary>
    /// Enum overload: the three player classes map to their class keys, and every other value maps
    /// to the shared 공용 key.
    /// </summary>
    public static string ConvertToClassString(Server.ClassType classType)
    {
        switch (classType)
        {
            case Server.ClassType.PC_Archer:
                return GetLoc.Get("아처");
            case Server.ClassType.PC_Magician:
                return GetLoc.Get("위자드");
            case Server.ClassType.PC_Warrior:
                return GetLoc.Get("워리어");
            default:
                return GetLoc.Get("공용");
        }
    }

    /// <summary>
    /// Groups 1 to 4, 13 and 15 each have their own area key, and 5 to 8 plus 20 share one key. The
    /// 301 to 315 groups fall into five day-named dungeon keys, grouped as the inline comments
    /// mark; for example, 310 gives the same key as 306 and 311. Any other number, such as 9, gets
    /// the generic 던전 key.
    /// </summary>
    public static string StageCategory(int stageGroup)
    {

        switch (stageGroup)
        {
            case 1:
                return GetLoc.Get("숲"); ;
            case 2:
                return GetLoc.Get("황무지");
            case 3:
                return GetLoc.Get("정글");
            case 4:
                return GetLoc.Get("돌산");
            case 13:
                return GetLoc.Get("설원");
            case 15:
                return GetLoc.Get("신전");
            case 5:
            case 6:
            case 7:
            case 8:
            case 20:
                return GetLoc.Get("프리미엄 던전");
            case 301:  // 화요일
            case 302:
            case 315:
                return GetLoc.Get("화요일 던전");
            case 303:  // 수요일
            case 304:
            case 314:
                return GetLoc.Get("수요일 던전");
            case 305:  // 목요일
            case 312:
            case 313:
                return GetLoc.Get("목요일 던전");
            case 306:  // 금요일
            case 310:
            case 311:
                return GetLoc.Get("금요일 던전");
            case 307:  // 주말
            case 308:
            case 309:
                return GetLoc.Get("주말 던전");
            default:
                return GetLoc.Get("던전");
        }
    }

    /// <summary>
    /// Integer overload keyed by the codes 110000, 120000 and 130000. Its magic class key is 매지션,
    /// while the enum overload uses 위자드.
    /// </summary>
    public static string ConvertToClassString(int classType)
    {
        switch (classType)
        {
            case 120000:
                return GetLoc.Get("아처");
            case 130000:
                return GetLoc.Get("매지션");
            case 110000:
                return GetLoc.Get("워리어");
            default:
                return GetLoc.Get("공용");
        }
    }

    /// <summary>
    /// Both crystal types share one key, and any type not listed falls back to the gold key.
    /// </summary>
    public static string ConvertToCashName(REWARD_TYPE cashTypeEnum)
    {
        switch (cashTypeEnum)
        {

            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                return GetLoc.Get("크리스탈");
            case REWARD_TYPE.eREWARD_GOLD:
                return GetLoc.Get("골드");
            case REWARD_TYPE.eREWARD_MEDAL:
                return GetLoc.Get("메달");
            case REWARD_TYPE.eREWARD_STAMINA:
                return GetLoc.Get("스테미너");
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                return GetLoc.Get("헌터포인트");
            case REWARD_TYPE.eREWARD_BM:
                return GetLoc.Get("PACKAGE_BM");
            case REWARD_TYPE.eREWARD_MILEAGE:
                return GetLoc.Get("마일리지");
            default:
                return GetLoc.Get("골드");
        }
    }

    /// <summary>
    /// Returns a currency icon sprite name. Unlike ConvertRewardTypeToString, the paid crystal and
    /// mileage types are not listed here, so they reach the default and give an empty string.
    /// Hunter points log a warning and reuse the medal sprite.
    /// </summary>
    public static string ConvertCashTypeToString(REWARD_TYPE cashType)
    {
        switch (cashType)
        {
            case REWARD_TYPE.eREWARD_GOLD:
                return "IconGold";
            case REWARD_TYPE.eREWARD_CRYSTAL:
                return "IconCrystal";
            case REWARD_TYPE.eREWARD_STAMINA:
                return "IconGem";                
            case REWARD_TYPE.eREWARD_MEDAL:
                return "iconMedal";
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                Debug.LogWarning("HUNTER_POINT 에 해당하는 아이콘이름을 넣어주세요, 임시로 메달 아이콘 띄웠습니다..ex ) 메달일경우 : iconMedal");
                return "iconMedal";
            default:
                // Both logs run only when GHGlobal.ShowDebugLog is set, but the empty string is
                // returned either way.
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("error not define cashType!");
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(cashType);
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns a reward icon sprite name. Stamina is the one case that depends on game state: it
    /// picks one of three sprites from the class of the user's starting character. Because of that,
    /// GHGlobal.instance.userInfo and GHGlobal.classAttributeMap must be filled before a stamina
    /// reward is shown.
    /// </summary>
    public static string ConvertRewardTypeToString(REWARD_TYPE cashType)
    {
        switch (cashType)
        {
            case REWARD_TYPE.eREWARD_MILEAGE:
                return "iconMileageBig";
            case REWARD_TYPE.eREWARD_GOLD:
                return "IconGold";
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                return "IconCrystal";
            case REWARD_TYPE.eREWARD_MEDAL:
                return "iconMedal";
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                return "iconRaidpoint";
            case REWARD_TYPE.eREWARD_STAMINA:
                // The class is read from the classAttributeMap entry for the user's starting
                // character class type.
                Server.ClassType classType = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].classType;

                if (classType == Server.ClassType.PC_Archer)
                {
                    return "iconStaminaArrow";
                }
                else if (classType == Server.ClassType.PC_Magician)
                {
                    return "iconStaminaStaff";

                }
                else
                {
                    // Warriors, and any class other than archer or magician, get the sword sprite.
                    return "iconStaminaSword";
                }
            default:  
                
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log("error not define cashType!");
                }
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log(cashType);
                }
                return string.Empty;
        }
    }

    /// <summary>
    /// Formats seconds as whole minutes and seconds with localized unit words. Zero or any negative
    /// value gives the plain "0". For example, 45 gives 45 with the second unit, 120 gives 2 with
    /// the minute unit, and 125 gives 2 minutes, a space, then 5 seconds. Minutes are not capped,
    /// so 3600 shows as 60 minutes.
    /// </summary>
    public static string TimeToString(int seconds)
    {
        if (seconds <= 0)
            return "0";

        int minute = seconds / 60;
        int second = seconds % 60;
        if (minute == 0)
        {
            return string.Format("{0}{1}", second, GetLoc.Get("초"));
        }
        else if (second == 0)
        {
            return string.Format("{0}{1}", minute, GetLoc.Get("분"));
        }
        else
        {
            return string.Format("{0}{1} {2}{3}", minute, GetLoc.Get("분"), second, GetLoc.Get("초"));
        }
    }

    /// <summary>
    /// int랭크 -> 문자열 랭크 ( ex : 6 -> 'S' )
    /// </summary>
    public static string IntRankToString(int rank)
    {
        switch (rank)
        {
            case 6:
                return "S";
            case 5:
                return "A";
            case 4:
                return "B";
            case 3:
                return "C";
            case 2:
                return "D";
            case 1:
                return "E";
            // Ranks outside 1 to 6 give an empty string.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Portrait sprite for class index 0, 1 or 2. Any other index falls back to the warrior sprite,
    /// the same fallback the three icon helpers below use.
    /// </summary>
    public static string ConverHeroName(short classInt)
    {
        switch (classInt)
        {
            case 0:
                return "imageHeroWarA";
            case 1:
                return "imageHeroArcA";
            case 2:
                return "imageHeroMagA";
            default:
                return "imageHeroWarA";
        }
    }

    public static string ConverHeroIconName(short classInt)
    {
        switch (classInt)
        {
            case 0:
                return "Icon_Warrior";
            case 1:
                return "Icon_Archer";
            case 2:
                return "Icon_Magician";
            default:
                return "Icon_Warrior";
        }
    }

    public static string ConverHeroIconBName(short classInt)
    {
        switch (classInt)
        {
            case 0:
                return "Icon_WarriorB";
            case 1:
                return "Icon_ArcherB";
            case 2:
                return "Icon_MagicianB";
            default:
                return "Icon_WarriorB";
        }
    }

    // The G sprite set of the class icons, as ConverHeroIconBName names the B set.
    public static string ConverHeroIconGName(short classInt)
    {
        switch (classInt)
        {
            case 0:
                return "Icon_WarriorG";
            case 1:
                return "Icon_ArcherG";
            case 2:
                return "Icon_MagicianG";
            default:
                return "Icon_WarriorG";
        }
    }

    // The localized name of a story quest group, the key StoryQuestMenu uses for its title.
    public static string ConvertStoryQuestGroup(int groupType)
    {
        // The key is built from the number, so group 3 looks up "_Group3Name".
        return GetLoc.Get(string.Format("_Group{0}Name", groupType));
    }

    /// <summary>
    /// Class description key for hero selection. A class not listed is logged as an error and gives
    /// an empty string.
    /// </summary>
    static internal string GetExplanation(Server.ClassType classType)
    {
        switch (classType)
        {
            case Server.ClassType.PC_Warrior:
                return GetLoc.Get("영웅선택_워리어");
            case Server.ClassType.PC_Magician:
                return GetLoc.Get("영웅선택_위자드");
            case Server.ClassType.PC_Archer:
                return GetLoc.Get("영웅선택_아처");
            default:
                Debug.LogError(classType);
                return string.Empty;
        }
    }

    /// <summary>
    /// The names returned here are exactly the cases PassiveColor switches on. A new option
    /// therefore needs an entry in both methods to get its own tint.
    /// </summary>
    static internal string GetPassiveIconName(GlobalData.SkillOption skillOption)
    {
        switch (skillOption)
        {
            case GlobalData.SkillOption.MeleeResist:
                return "boxAttNearResist";
            case GlobalData.SkillOption.RangeResist:
                return "boxAttFarResist";
            case GlobalData.SkillOption.AddDamageByAttribute:
                return "boxAttWill";
            case GlobalData.SkillOption.MaxDamageDefendeOnHP:
                return "boxAttSpirit";
            case GlobalData.SkillOption.Bloodsucking:
                return "boxAttBloodsucking";
            case GlobalData.SkillOption.Berserk:
                return "boxAttWild";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Every tint is fully opaque. A name not listed gets opaque black.
    /// </summary>
    public static Color32 PassiveColor(string passiveIconName)
    {
        switch (passiveIconName)
        {
            case "boxAttNearResist":
                return new Color32(19, 133, 255, 255);
            case "boxAttFarResist":
                return new Color32(10, 191, 102, 255);
            case "boxAttWill":
                return new Color32(196, 62, 248, 255);
            case "boxAttSpirit":
                return new Color32(226, 225, 0, 255);
            case "boxAttBloodsucking":
                return new Color32(227, 137, 0, 255);
            case "boxAttWild":
                return new Color32(223, 20, 79, 255);
            default:
                return new Color32(0, 0, 0, 255);
        }
    }

    /// <summary>
    /// MonsterType.None maps to a named role key rather than to an empty string. Only values not
    /// listed give an empty string.
    /// </summary>
    public static string MosnterTypeToString(MonsterType monsterType)
    {
        switch (monsterType)
        {
            case MonsterType.None:
                return GetLoc.Get("암살자");
            case MonsterType.Fighter:
                return GetLoc.Get("근접 딜러");
            case MonsterType.Mage:
                return GetLoc.Get("마법사");
            case MonsterType.Support:
                return GetLoc.Get("보조");
            case MonsterType.Tank:
                return GetLoc.Get("탱커");
            case MonsterType.Marksman:
                return GetLoc.Get("원거리 딜러");
            case MonsterType.Evolution:
                return GetLoc.Get("진화재료");
            case MonsterType.Enchant:
                return GetLoc.Get("강화재료");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Sorts a speed into five labels: 0 or less, up to 4, up to 6, up to 10, and above 10, with
    /// each upper bound inclusive. So 4 gets the slow label and 4.5 the normal one. A NaN speed
    /// fails every comparison and lands in the last, fastest label.
    /// </summary>
    public static string MoveSpeedToString(float speed)
    {
        if (speed <= 0f)
        {
            return GetLoc.Get("정지");
        }
        else if (0f < speed && speed <= 4f)
        {
            return GetLoc.Get("느림");
        }
        else if (4f < speed && speed <= 6f)
        {
            return GetLoc.Get("보통");
        }
        else if (6f < speed && speed <= 10f)
        {
            return GetLoc.Get("빠름");
        }
        else
        {
            return GetLoc.Get("매우빠름");
        }
    }

    /// <summary>
    /// Returns a hex color string for levels 1 to 5. Any other level logs a warning and gets the
    /// same white as level 1.
    /// </summary>
    public static string ConvertStatColor(int SkillLevel)
    {
        switch (SkillLevel)
        {
            case 1:
            return "#ffffff";
            case 2:
                return "#2ffd00";
            case 3:
                return "#05c3fd";
            
            case 4:
                return "#e747ef";
            case 5:
                return "#f26d0e";
            default:
                Debug.LogWarning("Check! skillLevel :: " + SkillLevel);
            return "#ffffff";
        }
    }

    /// <summary>
    /// Grades 1 to 3 are the same grade numbers the rune table helpers below use to choose the low,
    /// middle or high table.
    /// </summary>
    public static string ConvertRuneGrade(int grade)
    {
        switch(grade)
        {
            case 1:
                return GetLoc.Get("_하급");
            case 2:
                return GetLoc.Get("_중급");
            case 3:
                return GetLoc.Get("_상급");
            default:
                Debug.LogWarning("Error! Check grade!");
                return string.Empty;
        }
    }

    /// <summary>
    /// With isColor false, it returns the plain localized element name and ignores
    /// isAddAttributeText. Otherwise, the name is wrapped in a rich-text color tag for that
    /// element, and isAddAttributeText adds a space and the localized _Attribute word inside the
    /// tag. Elements not listed give an empty string in both modes.
    /// </summary>
    public static string ConvertRuneAttribute(Attackable.MonsterElement RuneAttributeType, bool isAddAttributeText = false, bool isColor = true)
    {
        if(!isColor)
        {
            switch (RuneAttributeType)
            {
                case Attackable.MonsterElement.Fire:
                    return GetLoc.Get("_화염");
                case Attackable.MonsterElement.Water:
                    return GetLoc.Get("_냉기");
                case Attackable.MonsterElement.Nature:
                    return GetLoc.Get("_자연");
                case Attackable.MonsterElement.Light:
                    return GetLoc.Get("_빛");
                case Attackable.MonsterElement.Darkness:
                    return GetLoc.Get("_어둠");
                default:
                    return string.Empty;
            }
        }

        switch (RuneAttributeType)
        {
            case Attackable.MonsterElement.Fire:
                return (isAddAttributeText) ? string.Format("<color=#ff5757>{0} {1}</color>", GetLoc.Get("_화염"), GetLoc.Get("_Attribute")) : string.Format("<color=#ff5757>{0}</color>", GetLoc.Get("_화염"), GetLoc.Get("_Attribute"));
            case Attackable.MonsterElement.Water:
                return (isAddAttributeText) ? string.Format("<color=#31c7ff>{0} {1}</color>", GetLoc.Get("_냉기"), GetLoc.Get("_Attribute")) : string.Format("<color=#31c7ff>{0}</color>", GetLoc.Get("_냉기"));
            case Attackable.MonsterElement.Nature:
                return (isAddAttributeText) ? string.Format("<color=#30ff00>{0} {1}</color>", GetLoc.Get("_자연"), GetLoc.Get("_Attribute")) : string.Format("<color=#30ff00>{0}</color>", GetLoc.Get("_자연"));
            case Attackable.MonsterElement.Light:
                return (isAddAttributeText) ? string.Format("<color=#fff960>{0} {1}</color>", GetLoc.Get("_빛"), GetLoc.Get("_Attribute")) : string.Format("<color=#fff960>{0}</color>", GetLoc.Get("_빛"));
            case Attackable.MonsterElement.Darkness:
                return (isAddAttributeText) ? string.Format("<color=#ce4df8>{0} {1}</color>", GetLoc.Get("_어둠"), GetLoc.Get("_Attribute")) : string.Format("<color=#ce4df8>{0}</color>", GetLoc.Get("_어둠"));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Status codes 1 to 4 are the same runeStatusType codes that ConvertRuneStatusAbility reads.
    /// </summary>
    public static string ConvertRuneStatus(int status)
    {
        switch(status)
        {
            case 1:
                return GetLoc.Get("공격력");
            case 2:
                return GetLoc.Get("피해감소");
            case 3:
                return GetLoc.Get("체력");
            case 4:
                return GetLoc.Get("치명타");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Option codes 1 to 7 match the codes ConvertRuneOptionValue formats. An unknown code gives a
    /// single space, not an empty string.
    /// </summary>
    public static string ConvertRuneOption(int abilityType)
    {
        switch(abilityType)
        {
            case 1:
                return GetLoc.Get("_흡혈");
            case 2:
                return GetLoc.Get("_카운터");
            case 3:
                return GetLoc.Get("_근접저항");
            case 4:
                return GetLoc.Get("_원거리저항");
            case 5:
                return GetLoc.Get("_체력회복");
            case 6:
                return GetLoc.Get("_이동속도");
            case 7:
                return GetLoc.Get("쿨타임");
            default:
                return " ";
        }
    }

    /// <summary>
    /// Shows a fraction as a percent. Code 5 uses default float formatting and keeps any fraction,
    /// so 0.125 shows as 12.5%. The other codes use the n0 format: a whole number with culture
    /// group separators, so 0.25 shows as 25%. Unknown codes give an empty string.
    /// </summary>
    public static string ConvertRuneOptionValue(int abilityType, float abilityValue)
    {
        switch(abilityType)
        {
            case 1: //흡혈
            case 2: //카운터           
            case 3: //근접저항
            case 4: //원거리저항
            case 6: //이동속도
            case 7: //쿨타임
                return string.Format("{0:n0}%", abilityValue * 100f);
            case 5: //체력회복
                return string.Format("{0}%", abilityValue * 100f);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Grade 1, 2 or 3 selects the low, middle or high table. The chosen helper then reads attack,
    /// damage reduction, HP or critical for status types 1 to 4. Unknown grades or status types log
    /// a warning and give 0.
    /// </summary>
    public static float ConvertRuneStatusAbility(int runeGrade, int runeStatusType , int runeLevel)
    {
        switch(runeGrade)
        {
            case 1:
                return ConvertRuneLowGradeStatusAbility(runeStatusType, runeLevel);
            case 2:
                return ConvertRuneMiddleGradeStatusAbility(runeStatusType, runeLevel);
            case 3:
                return ConvertRuneHighGradeStatusAbility(runeStatusType, runeLevel);
            default:
                Debug.LogWarning("Error check the runeGrade!");
                return 0f;
        }
    }


    /// <summary>
    /// With debug logging on, a level missing from the low table is logged first. The table lookup
    /// below runs either way.
    /// </summary>
    static float ConvertRuneLowGradeStatusAbility(int runeStatusType, int runeLevel)
    {
        if(GHGlobal.ShowDebugLog && !GlobalData.instance.runeStatueLowAttributeMap.ContainsKey(runeLevel))
        {
            if(GHGlobal.ShowDebugLog)
            {
                Debug.Log(runeLevel);
            }
        }

        switch(runeStatusType)
        {
            case 1://공격력            
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneAttack;
            case 2://피해감소
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneDamageReduction;
            case 3://체력
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneHP;
            case 4://치명타
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneCritical;
            default:
                Debug.LogWarning("Error check the runeStatusType!");
                return 0f;
        }
    }

    /// <summary>
    /// Same field choice as the low grade reader, but on the middle grade table and without the
    /// missing-level log.
    /// </summary>
    static float ConvertRuneMiddleGradeStatusAbility(int runeStatusType, int runeLevel)
    {
        switch (runeStatusType)
        {
            case 1://공격력            
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneAttack;
            case 2://피해감소
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneDamageReduction;
            case 3://체력
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneHP;
            case 4://치명타
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneCritical;
            default:
                Debug.LogWarning("Error check the runeStatusType!");
                return 0f;
        }
    }

    /// <summary>
    /// Same field choice again, read from the high grade table.
    /// </summary>
    static float ConvertRuneHighGradeStatusAbility(int runeStatusType, int runeLevel)
    {
        switch (runeStatusType)
        {
            case 1://공격력            
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneAttack;
            case 2://피해감소
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneDamageReduction;
            case 3://체력
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneHP;
            case 4://치명타
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneCritical;
            default:
                Debug.LogWarning("Error check the runeStatusType!");
                return 0f;
        }
    }

    /// <summary>
    /// Reads RuneFoodExp from the row for runeLevel in the table chosen by grade. Unknown grades
    /// log a warning and give 0. The next two methods read RuneNextExp and RuneSell the same way.
    /// </summary>
    public static int ConvertRuneFoodExp(int grade, int runeLevel)
    {
        switch (grade)
        {
            case 1:
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneFoodExp;
            case 2:
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneFoodExp;
            case 3:
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneFoodExp;
            default:
                Debug.LogWarning("Error check the grade!");
                return 0;
        }
    }

    public static int ConvertRuneNextExp(int grade, int runeLevel)
    {
        switch(grade)
        {
            case 1:
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneNextExp;
            case 2:
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneNextExp;
            case 3:
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneNextExp;
            default:
                Debug.LogWarning("Error check the grade!");
                return 0;
        }
    }

    public static int ConvertRuneSellPrice(int grade, int runeLevel)
    {
        switch(grade)
        {
            case 1:
                return GlobalData.instance.runeStatueLowAttributeMap[runeLevel].RuneSell;
            case 2:
                return GlobalData.instance.runeStatueMiddleAttributeMap[runeLevel].RuneSell;
            case 3:
                return GlobalData.instance.runeStatueHighAttributeMap[runeLevel].RuneSell;
            default:
                Debug.LogWarning("Error check the grade!");
                return 0;
        }
    }

   /// <summary>
   /// Cuts text to p_Length visible characters and appends p_AddStr, not counting bracketed tags.
   /// Everything from '[' to the next ']' is kept but not counted, and any other character counts
   /// as one. When the count first passes p_Length, the string is cut just after that character, so
   /// p_Length + 1 visible characters remain. Example: "[ff0000]Hello[-]" with 3 and "..." gives
   /// "[ff0000]Hell...". Text within the limit comes back without p_AddStr.
   /// </summary>
   public static string SubBBCode_SubStringAndAddString(int p_Length, string p_str, string p_AddStr)
    {
        string l_str = p_str;
        int realLength = 0;
        int l_totlalLength = 0;
        bool once = false;

        for (var i = 0; i < l_str.Length; i++)
        {
            l_totlalLength += 1;

            // A '[' opens a tag, and a second '[' inside a tag just keeps it open. An unclosed '['
            // leaves the rest of the text uncounted.
            if (l_str[i] == '[')
            {
                once = true;
            }
            else if (once == true)
            {
                // Inside a tag only ']' matters; it closes the tag and is not counted. A ']'
                // outside any tag goes to the else branch and counts as visible.
                if (l_str[i] == ']')
                {
                    once = false;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                realLength += 1;

                // l_totlalLength already includes the current character, so the cut keeps it.
                if (realLength > p_Length)
                {
                    l_str = l_str.Substring(0, l_totlalLength) + p_AddStr;
                    break;
                }
                continue;
            }
        }
        return l_str;
    }
}
