/*
 * Answers data questions by CID from one shared instance. GetObjectType classifies a CID purely by
 * numeric range. The name, count and decrease methods switch on that type to reach the matching
 * GlobalData table or GHGlobal inventory call, and types without a case fall through to an empty
 * result or no action. Nested helpers turn guardian, item and rune table rows into display-ready
 * strings, using getters that return null and log a warning only when GHGlobal.ShowDebugLog is
 * set.
 */
using System ;
using System.Collections.Generic ;

using Server ;


/// <summary>
/// Simple Way To Access Needly Data
/// </summary>
internal class GlobalDataUtil
{
	/// <summary>
	/// 객체 Type
	/// </summary>
	public enum ObejctType
	{
		None	= 0,

		Item	,
		Guardian,
		Boss	,
		Rune	,
		Gem		,
	}

	/// <summary>
	/// Helper objects created once with the singleton; each reads GlobalData.instance on every
	/// call, so results follow whatever tables are loaded.
	/// </summary>
	public readonly GuardianUtil	_GuardianUtil	= new GuardianUtil() ;
	public readonly ItemUtil		_ItemUtil		= new ItemUtil() ;
	public readonly RuneUtil		_RuneUtil		= new RuneUtil() ;


	/// <summary>
	/// Singleton Pattern
	/// </summary>
	private GlobalDataUtil() {}
	public static readonly GlobalDataUtil instance = new GlobalDataUtil();




	public ObejctType	GetObjectType( int cid )
	{
		// The ranges are checked in order and do not overlap; CIDs in the gaps, for example 700000
		// to 799999 or 910001 to 919999, stay None.
		var	type	= ObejctType.None ;

		// CID 로 오브젝트타입을 얻어낸다.
		if( 100000 <= cid && cid <= 699999 )		type = ObejctType.Item ;		// 100000~699999  아이템
		else if( 800000 <= cid && cid <= 849999 )	type = ObejctType.Guardian ;	// 800000~849999  가디언
		else if( 850000 <= cid && cid <= 899999 )	type = ObejctType.Gem ;			// 850000~899999  보석
		else if( 900001 <= cid && cid <= 910000 )	type = ObejctType.Boss ;		// 900001~910000  레이드 보스
		else if( 920000 <= cid && cid <= 999999 )	type = ObejctType.Rune ;		// 920000~999999  룬 (레이드도 900000 번대이기 때문에 920000 부터 검역)

		return type ;
	}

	/// <summary>
	/// CID 에 해당하는 수치를 반환하지 않고 해당 오브젝트의 이름을 바로 반환한다.
	/// 
	/// !! 제하명 구문이 없음으로 오브젝트가 없다면 "" 이 반환된다.
	/// !! 다국어 처리되어있어 별도로 하지않는다.
	/// </summary>
	/// <param name="cid"> id </param>
	/// <returns></returns>
	public string		GetObjectName( int cid )
	{
		var	objectName	= string.Empty ;
		var	objecttype	= GetObjectType( cid ) ;


		// Gem has no case, so a gem CID returns the empty string just like an unknown one; so does
		// a CID of a known type that is missing from its table.
		switch( objecttype )
		{
		case ObejctType.Item:
			if( GlobalData.instance.itemAttributesMap.ContainsKey( cid ) )
				return GetLoc.Get( GlobalData.instance.itemAttributesMap[ cid ].Name ) ;

			break ;

		case ObejctType.Guardian:
			if( GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey( cid ) )
			{
				// A guardian CID is not itself a monster key: the collect-rate entry supplies
				// GuardianBaseID, and the display name comes from the monster table under that
				// base ID.
				var	basecid	= GlobalData.instance.guardianCollectRateAttributeMap[ cid ].GuardianBaseID ;

				if( GlobalData.instance.monsterAttributeMap.ContainsKey( basecid ) )
					return GetLoc.Get( GlobalData.instance.monsterAttributeMap[ basecid ].Name ) ;
			}

			break ;

		case ObejctType.Rune:
			if( GlobalData.instance.runeInfoAttributeMap.ContainsKey( cid ) )
				return GetLoc.Get( GlobalData.instance.runeInfoAttributeMap[ cid ].Name ) ;

			break ;

		case ObejctType.Boss:
			if( GlobalData.instance.raidBossAttributeMap.ContainsKey( cid ) )
				return GetLoc.Get( GlobalData.instance.raidBossAttributeMap[ cid ].Name ) ;

			break ;
		}

		return objectName ;
	}

	public int	GetObjectHaveCount( int cid )
	{
		// Only items, guardians and runes are counted from the player's holdings; gems, bosses and
		// None return 0.
		var	objecttype	= GetObjectType( cid ) ;


		switch( objecttype )
		{
		case ObejctType.Item:		return GHGlobal.instance.isHadItemsCount_Slow( cid ) ;
		case ObejctType.Guardian:	return GHGlobal.instance.GetGuardianHaveCount( cid ) ;
		case ObejctType.Rune:		return GHGlobal.instance.GetRuneHaveCount( cid ) ;
		}

		return 0 ;
	}

	/// <param name="cid"> 기본형 CID </param>
	/// <param name="decreaseCount"> 차감 수치 </param>
	public void	DecreasesObjectCount( int cid, int decreaseCount )
	{
		// Mirrors GetObjectHaveCount: gem, boss and unknown CIDs are ignored without error, so a
		// caller cannot tell that nothing was removed.
		var	objecttype	= GetObjectType( cid ) ;


		switch( objecttype )
		{
		case ObejctType.Item:		GHGlobal.instance.UseItems_Slow( cid, decreaseCount ) ;			break ;
		case ObejctType.Guardian:	GHGlobal.instance.RemoveGuardians_Slow( cid, decreaseCount ) ;	break ;
		case ObejctType.Rune:		GHGlobal.instance.RemoveRunes_Slow( cid, decreaseCount ) ;		break ;
		}
	}




	/// <summary>
	/// Builds guardian stat text from the guardian, guardian level and monster tables, with
	/// optional per-guardian ratios from GHGlobal.GuardianParameterList.
	/// </summary>
	public class GuardianUtil
	{
		public struct	GuardianAbilities
		{
			public string	attackDamage ;
			public string	hp ;
			public string	defense ;
			public string	guardianName ;
			public string	skillName ;
			public string	skillExplanation ;
			public string	monsterType ;

			public string	attribute ;
		}

		
		/// <summary>
		/// 가디언의 능력치를 반환한다.
		/// 레벨은 옵셔널 파라메터 이고 만일 지정되면 그 레벨에 해당하는 능력치가 지정되고 그것이 아니라면 최대치를 반환한다.
		/// </summary>
		public GuardianAbilities	GetGuardianAbilitie( int cid, int level = -1, int skillLevel = 1 )
		{
			// 가디언에 대한 기본정보를 CID 로 부터 받아온다.
			var	guardianinfo	= this.GetGuardianAttribute( cid ) ;			if( guardianinfo == null )	return new GuardianAbilities() ;

			// Level -1 selects the guardian's MaxLV; any other value is used as a level key as
			// given. The level row may be null here, since only the guardian and monster rows are
			// checked.
			var	guardianlevel	= ( level == -1 ) ?
										this.GetGuardianLevelAttribute( guardianinfo.MaxLV ) :
										this.GetGuardianLevelAttribute( level ) ;

			var	monsterattr		= this.GetMonsterAttribute( guardianinfo.GuardianBaseID ) ;		if( monsterattr == null )	return new GuardianAbilities() ;


			var	skillinfo		= GlobalData.instance.guardianActiveSkillAttributeMap ;
			var	isHidden		= false ;
			var	abillities		= new GuardianAbilities() ;


			// 히든 확인
			if( monsterattr.MonsterKind == MonsterType.Enchant || monsterattr.MonsterKind == MonsterType.Evolution )	isHidden = true ;


			// Both base values come from MonsterFSM with the level row and a final argument of 1;
			// the ratios below scale them before formatting.
			var	attack			= MonsterFSM.SetAttackDamege( monsterattr, guardianlevel, 1 ) ;
			var	attackratio		= 1f ;

			var	hp				= MonsterFSM.SetHelperGuardianMaxHp( monsterattr, guardianlevel, 1 ) ;
			var	hpratio			= 1f ;


			// 가디언 파라메터가 있으면 공격력 또는 체력 보정치를 적용한다.
			var	parameterinfo	=  GHGlobal.GuardianParameterList.Find( x => ( x.m_GuardianID == guardianinfo.ID ) ) ;

			// Only the first entry matching the guardian ID is used, and it adjusts one stat: type
			// 0 scales attack, type 1 scales HP, and other types change nothing. With attack 1,000
			// and a type 0 value of 1.2, the text reads 1,200.
			if( parameterinfo != null )
			{
				if( parameterinfo.m_Type == 0 )			attackratio	= parameterinfo.m_Value ;
				else if( parameterinfo.m_Type == 1 )	hpratio		= parameterinfo.m_Value ;
			}
			

			// An ActiveID missing from the skill table gives empty skill name and explanation.
			abillities.skillName			= skillinfo.ContainsKey( guardianinfo.ActiveID ) ? skillinfo[ guardianinfo.ActiveID ].SkillName : string.Empty ;
			abillities.skillExplanation		= skillinfo.ContainsKey( guardianinfo.ActiveID ) ? skillinfo[ guardianinfo.ActiveID ].Explain : string.Empty ;


			// 스킬 설명에 개행 문자가 포함되어있다.
			abillities.skillExplanation		= abillities.skillExplanation.Replace( "\n", " " ) ;


			abillities.guardianName			= GetLoc.Get( monsterattr.Name ) ;
			// Guardians of kind Enchant or Evolution show "???" for every stat and the attribute,
			// an empty skill name, and a fixed localized label in place of their monster type.
			abillities.attackDamage			= !isHidden ? string.Format( "{0:n0}", (int)( attack * attackratio ) ) : "???" ;
			abillities.defense				= !isHidden ? string.Format( "{0:n0}", monsterattr.Defense ) : "???" ;
			abillities.hp					= !isHidden ? string.Format( "{0:n0}", (int)( hp * hpratio ) ) : "???" ;
			abillities.attribute			= !isHidden ? TG.GetLabelString( StringConverter.ConvertRuneAttribute( guardianinfo.AttributeType, false, true ) ) : "???" ;
			abillities.monsterType			= !isHidden ? StringConverter.MosnterTypeToString( monsterattr.MonsterKind ) : GetLoc.Get( "진화재료" ) ;


			abillities.skillName			= !isHidden ? GetLoc.Get( abillities.skillName ) : string.Empty ;
			// Newlines were replaced above, so the flattened text is the key passed to GetLoc.Get.
			abillities.skillExplanation		= GetLoc.Get( abillities.skillExplanation ) ;


					return abillities ;
		}

		/// <summary>
		/// Returns null for an unknown CID; the callers in this class check for null before using
		/// the row.
		/// </summary>
		public GlobalData.GuardianAttribute	GetGuardianAttribute( int cid )
		{
			if( !GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey( cid ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 가디언 cid 입니다. ({0})", cid ) ) ;
				return null ;
			}

			return				GlobalData.instance.guardianCollectRateAttributeMap[ cid ] ;
		}

		public GlobalData.GuardianLevelAttribute	GetGuardianLevelAttribute( int level )
		{
			if( !GlobalData.instance.guardianLevelAttributesMap.ContainsKey( level ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 가디언레벨 입니다. ({0})", level ) ) ;
				return null ;
			}

			return				GlobalData.instance.guardianLevelAttributesMap[ level ] ;
		}

		public GlobalData.MonsterAttribute	GetMonsterAttribute( int basecid )
		{
			if( !GlobalData.instance.monsterAttributeMap.ContainsKey( basecid ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 몬스터 ID 입니다. ({0})", basecid ) ) ;
				return null ;
			}

			return				GlobalData.instance.monsterAttributeMap[ basecid ] ;
		}

		/// <summary>
		/// 기존의 Getlocalization 코드를 제거함
		/// </summary>
		/// <param name="cid"></param>
		/// <returns></returns>
		public string	GetGuardianName( int cid )
		{
			var				guardianinfo	= this.GetGuardianAttribute( cid ) ;			if( guardianinfo == null )	return string.Empty ;
			var				monsterattr		= this.GetMonsterAttribute( guardianinfo.GuardianBaseID ) ;		if( monsterattr == null )	return string.Empty ;
			

			// The name is returned as stored, without GetLoc.Get, so it is the raw table value
			// that GetObjectName passes through GetLoc.Get.
			return				monsterattr.Name ;
		}
	}
	/// <summary>
	/// Formats item option values and builds an item's option list for display from
	/// itemAttributesMap and enchantAttributeMap.
	/// </summary>
	public class ItemUtil
	{
		public struct	ItemAbilities
		{
			public string									ItemName ;
			public string									ItemExplanation ;
			public string									ItemLev ;
			public string									ItemEquipClass ;
			public List< KeyValuePair< string, string >>	OptionKeyValue ;
		}


		public GlobalData.NormalItemAttribute	GetItemAttribute( int cid )
		{
			if( !GlobalData.instance.itemAttributesMap.ContainsKey( cid ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 아이템 cid 입니다. ({0})", cid ) ) ;
				return null ;
			}

			return		GlobalData.instance.itemAttributesMap[ cid ] ;
		}

		public GlobalData.EnchantAttribute	GetEnchantAttribute( int enchant )
		{
			if( !GlobalData.instance.enchantAttributeMap.ContainsKey( enchant ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 인챈트 수치 입니다. ({0})", enchant ) ) ;
				return null ;
			}

			return				GlobalData.instance.enchantAttributeMap[ enchant ] ;
		}

		/// <summary>
		/// 
		///  => ItemUseMgr.cs
		///  public string		GetOptionInfo( GlobalData.OptionType optionType )
		/// </summary>
		/// <param name="optionType"></param>
		/// <returns></returns>
		public float	GetItemOptionValue( GlobalData.OptionType optionType )
		{
			// Options in the percentage list below are multiplied by 100, so 0.15 shows as 15.
			// Other options with the Multiply operator show their excess over 1 as a percentage,
			// so 1.2 gives 20. The rest are shown as stored, with MoveSpeed then scaled by 10, so
			// a plain 0.5 shows as 5.
			var	optionvalue	= 0f ;

			if( optionType.optionType == GlobalData.SkillOption.Critical ||
				optionType.optionType == GlobalData.SkillOption.Dodge ||
				optionType.optionType == GlobalData.SkillOption.AddFireDamage ||
				optionType.optionType == GlobalData.SkillOption.AddWaterDamage ||
				optionType.optionType == GlobalData.SkillOption.AddNatureDamage ||
				optionType.optionType == GlobalData.SkillOption.AddLightDamage ||
				optionType.optionType == GlobalData.SkillOption.AddDarknessDamage ||
				optionType.optionType == GlobalData.SkillOption.ReduceFireDamage ||
				optionType.optionType == GlobalData.SkillOption.ReduceWaterDamage ||
				optionType.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
				optionType.optionType == GlobalData.SkillOption.ReduceLightDamage ||
				optionType.optionType == GlobalData.SkillOption.ReduceDarknessDamage )
			{
				optionvalue	= optionType.optionValue * 100 ;
			}
			else
			{
				optionvalue	= ( optionType.optionOperator == GlobalData.OptionOperator.Multiply ) ?
									( optionType.optionValue - 1 ) * 100f :
									optionType.optionValue ;

				if( optionType.optionType == GlobalData.SkillOption.MoveSpeed )		optionvalue	*= 10f ;
			}


					return optionvalue ;
		}

		/// <summary>
		/// 
		///  => ItemUseMgr.cs
		///  public string		GetOptionInfo( GlobalData.OptionType optionType )
		/// </summary>
		/// <param name="option"></param>
		/// <returns></returns>
		public string	GetOptionStringFormat( GlobalData.SkillOption option )
		{
			// The returned format takes four arguments: sign, value and two suffixes. Flat stats
			// get a whole-number value, the same percentage list as GetItemOptionValue adds a
			// percent sign, and any other option uses the last format.
			switch( option )
			{
				case GlobalData.SkillOption.HPMax:
				case GlobalData.SkillOption.SPMax:
				case GlobalData.SkillOption.AttackPower:
				case GlobalData.SkillOption.Defence:
				case GlobalData.SkillOption.MoveSpeed:
				case GlobalData.SkillOption.HPRecovery:
				case GlobalData.SkillOption.SPRecovery:
				case GlobalData.SkillOption.AddFixedDamage:
					return "{0}{1:n0}{2}{3}" ;
		

				// 퍼센테이지 단위
				case GlobalData.SkillOption.Critical:
				case GlobalData.SkillOption.Dodge:
				case GlobalData.SkillOption.AddFireDamage:
				case GlobalData.SkillOption.AddWaterDamage:
				case GlobalData.SkillOption.AddNatureDamage:
				case GlobalData.SkillOption.AddLightDamage:
				case GlobalData.SkillOption.AddDarknessDamage:
				case GlobalData.SkillOption.ReduceFireDamage:
				case GlobalData.SkillOption.ReduceWaterDamage:
				case GlobalData.SkillOption.ReduceNatureDamage:
				case GlobalData.SkillOption.ReduceLightDamage:
				case GlobalData.SkillOption.ReduceDarknessDamage:
					return "{0}{1:n0}%{2}{3}" ;
			}
		

			return "{0}{1:n01}{2}{3}" ;
		}

		/// <summary>
		/// 
		///  => ItemUseMgr.cs
		///  public string		GetOptionInfo( GlobalData.OptionType optionType )
		/// </summary>
		/// <param name="type"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public string	GetOptionOperatorType( GlobalData.OptionOperator type, float value )
		{
			switch( type )
			{
				case GlobalData.OptionOperator.Plus:
				case GlobalData.OptionOperator.Multiply:
					// A negative value gets no sign here because the number's own minus sign
					// appears when it is formatted; Minus always gives "-" and other operators
					// give nothing.
					return ( value >= 0 ) ? "+" : string.Empty ;

				case GlobalData.OptionOperator.Minus:
					return "-" ;
			}
		

			return string.Empty ;
		}

		/// <summary>
		/// From ItemViewMgr.SetEquipItemInfo
		/// </summary>
		/// <param name="cid"></param>
		/// <returns></returns>
		public ItemAbilities	GetItemAbilitie( int cid, int additionalInfo )
		{
			var	abilities	= new ItemAbilities() ;
			abilities.OptionKeyValue	= new List< KeyValuePair< string, string >>() ;


			// The CID must exist in itemAttributesMap: the row is not checked for null and the
			// loop below would throw. additionalInfo is the enchant key, and a missing enchant row
			// only leaves AddFixedDamage unscaled.
			var	iteminfo	= this.GetItemAttribute( cid ) ;
			var	enchant		= this.GetEnchantAttribute( additionalInfo ) ;


			// Each option row adds one name/value pair in table order. For AddFixedDamage with an
			// enchant row, the value becomes (1 + ItemMount) * value + Bonus, so 100 with
			// ItemMount 0.1 and Bonus 5 gives 115.
			for( int i = 0; i < iteminfo.itemOption.Count; ++i )
			{
				var	optiontype		= iteminfo.itemOption[ i ] ;

				// 기본 연산 문자열 포멧을 읽어온다.
				var	optionformat	= GetOptionStringFormat( optiontype.optionType ) ;

				// 기본 수치값을 읽어온다.
				var	optionvalue		= GetItemOptionValue( optiontype ) ;


				// 결정타 수치에만 인챈트 및 강화 수치를 적용한다.
				if( optiontype.optionType == GlobalData.SkillOption.AddFixedDamage )
					optionvalue		= ( enchant == null ) ? optionvalue : ( 1f + enchant.ItemMount ) * optionvalue + ( enchant.Bonus ) ;


				var	optionKeyName	= GetLoc.Get( ItemUseMgr.GetOptionTypeToString( optiontype.optionType ) ) ;
					// The arguments fill the sign, the value, an empty slot, and a percent sign
					// for Multiply options: a Plus AttackPower option of 50 reads "+50".
					var	optionValueString	= string.Format
											(
												optionformat,
												ItemUseMgr.GetOperatorTypeToString( optiontype.optionOperator, optionvalue ),
												optionvalue,
												string.Empty,
												( optiontype.optionOperator != GlobalData.OptionOperator.Multiply ) ? string.Empty : "%"
											) ;


				// 리스트에 추가해준다.
						abilities.OptionKeyValue.Add( new KeyValuePair< string, string >( optionKeyName, optionValueString ) ) ;
			}

			abilities.ItemName			= GetLoc.Get( iteminfo.Name ) ;
			abilities.ItemExplanation	= GetLoc.Get( iteminfo.Explanation ) ;
			abilities.ItemLev			= string.Format( "Lv {0}", iteminfo.Lv ) ;
            abilities.ItemEquipClass    = StringConverter.ConvertToClassString(iteminfo.EquipClass);




					return abilities ;
		}
	}
	/// <summary>
	/// Builds rune display strings from runeInfoAttributeMap, with the main stat scaled by the
	/// given level.
	/// </summary>
	public class RuneUtil
	{
		public struct RuneAbilities
		{
			public string	RuneName ;
			public string	Runelevel ;
			public string	RuneAttribute ;
			public string	RuneGrade ;
			public List<KeyValuePair<string, string>>	OptionKeyValue ;
		}


		public GlobalData.RuneInfoAttribute	GetRuneAttribute( int cid )
		{
			if( !GlobalData.instance.runeInfoAttributeMap.ContainsKey( cid ) )
			{
				if( GHGlobal.ShowDebugLog )
					UnityEngine.Debug.LogWarning( string.Format( "존재하지않는 아이템 cid 입니다. ({0})", cid ) ) ;
				return null ;
			}

			return		GlobalData.instance.runeInfoAttributeMap[ cid ] ;
		}

		public RuneAbilities	GetRuneAbilities( int cid, int level )
		{
			var	abilities	= new RuneAbilities() ;

			// 리스트에 Add 하여 추가하여야 한다.
			abilities.OptionKeyValue = new List<KeyValuePair<string, string>>() ;


			// The CID must exist in runeInfoAttributeMap; the null row returned for a missing CID
			// is used without a check.
			var	runeattr	= this.GetRuneAttribute( cid ) ;


			abilities.RuneName			= GetLoc.Get( runeattr.Name ) ;
			abilities.Runelevel			= string.Format( "Lv {0}", level ) ;
			abilities.RuneAttribute		= StringConverter.ConvertRuneAttribute( runeattr.RuneAttributeType, false, true ) ;
			abilities.RuneGrade			= StringConverter.ConvertRuneGrade( runeattr.RuneGrade ) ;


			// The first entry is always the rune's status stat, valued by ConvertRuneStatusAbility
			// for the grade, status type and level, multiplied by 100 and shown with a percent
			// sign.
			abilities.OptionKeyValue.Add( new KeyValuePair<string, string>
											(
												StringConverter.ConvertRuneStatus( runeattr.RuneStatusType ),
												string.Format( "{0:n0}%", StringConverter.ConvertRuneStatusAbility( runeattr.RuneGrade, runeattr.RuneStatusType, level ) * 100f )
											)
										) ;


			// Each of the two extra options is listed only when its value is above zero, so the
			// list holds one to three entries.
			if( runeattr.Value1 > 0 ) abilities.OptionKeyValue.Add( new KeyValuePair<string, string>( StringConverter.ConvertRuneOption( runeattr.OptionType1 ), StringConverter.ConvertRuneOptionValue( runeattr.OptionType1, runeattr.Value1 ) ) ) ;
			if( runeattr.Value2 > 0 ) abilities.OptionKeyValue.Add( new KeyValuePair<string, string>( StringConverter.ConvertRuneOption( runeattr.OptionType2 ), StringConverter.ConvertRuneOptionValue( runeattr.OptionType2, runeattr.Value2 ) ) ) ;


			return abilities ;
		}
	}
}
