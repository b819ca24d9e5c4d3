/*
 * Lets the player grab the nearest pickupable dropped item with the left mouse button and use it
 * on the spot. Each frame, if the player is not locked and can act, Update reads that key and
 * calls UseItem, which slows the player, plays the pick-up animation, fires the item's pickup
 * event, locks actions for 0.2 seconds and spawns a copy of throwing items. A second path keeps an
 * inventory keyed by each item's runtime type, with counts and a cycling selection. An optional
 * on-screen debug text lists the held types and their counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PickUpablePlayer : MonoBehaviour {

	public bool                 debugInfo;
	private GUIText             debugText;
	private Player              player;
	/// <summary>
	/// Keyed by the dropped item's runtime type; haveItemOrder holds the same keys in insertion
	/// order so selection can cycle, and PushNewItem and PopItem change both together.
	/// </summary>
	private Dictionary<System.Type, UseableItemInfo> haveItems = new Dictionary<System.Type, UseableItemInfo>();
	private BetterList<System.Type> haveItemOrder = new BetterList<System.Type>();

	/// <summary>
	/// These three values go to player.SetSpeedPow, with a first argument of 0, whenever an item is
	/// picked up.
	/// </summary>
	public float pickUpItemSpeedInterval = 0.4f;
	public float pickUpItemSpeedMax;
	public float pickUpItemSpeedMin;

	System.Type currentItemType;

	System.Type defaultItemType;

	public KeyCode              pickUpKey;
    public KeyCode              itemUseKey;
	/// <summary>
	/// Fixed to the left mouse button, apart from the two keys set in the inspector.
	/// </summary>
	private KeyCode pickUpAndUseKey = KeyCode.Mouse0;

	public GameObject inutilisableEffect;

	void Start ()
	{
		player = GetComponent<Player>();
		// Each key gets its own cache entry in the player before Update polls it through
		// NetGetKeyDown.
		player.keyCaches[pickUpAndUseKey] = new Player.KeyCache();
        player.keyCaches[pickUpKey] = new Player.KeyCache();
		player.keyCaches[itemUseKey] = new Player.KeyCache();
		if( debugInfo ){
			GameObject obj = new GameObject("PickUpablePlayerDebugText");
			obj.transform.position = new Vector3(0.8f,0.9f,0);
			debugText = obj.AddComponent<GUIText>();
			debugText.alignment = TextAlignment.Center;
			debugText.anchor = TextAnchor.UpperLeft;
			debugText.text = currentItemType.GetType().ToString();
		}
	}
	void Update ()
	{
		// A press is ignored while actions are locked, for example during the 0.2 second lock set
		// by UseItem.
		if( player.LockAction ) return;
		if( !player.CanAction() ) return;
		if( player.NetGetKeyDown(pickUpAndUseKey) )
		{
			UsePickUpItem();
		}
	}
	#region ItemChange
	void SelectPrevItem()
	{
		// With zero or one held item there is nothing to switch to; otherwise index 0 wraps to the
		// last entry, so with three items it selects index 2.
		if( haveItemOrder.size <= 1 ) return;
		int index = GetItemIndex(currentItemType);
		if( index == 0 )
		{
			currentItemType = haveItemOrder[haveItemOrder.size-1];
		}
		else
		{
			currentItemType = haveItemOrder[index-1];
		}
		RefreshItemInfo();
	}
	void SelectNextItem()
	{
		if( haveItemOrder.size <= 1 ) return;
		int index = GetItemIndex(currentItemType);
		// Wraps forward: with three items, index 2 goes back to index 0.
		if( index == haveItemOrder.size -1 )
		{
			currentItemType = haveItemOrder[0];
		}
		else
		{
			currentItemType = haveItemOrder[index+1];
		}
		RefreshItemInfo();
	}
	void UseCurrentItem()
	{
		if( currentItemType == null ) return;
		if( !haveItems.ContainsKey(currentItemType) ){
			if( GHGlobal.ShowDebugLog ) Debug.Log( "error "+currentItemType.ToString() +"is not haveKey");
			return;
		}
		// An empty stack is rejected before the decrement, so this method never takes a count
		// below zero.
		if( haveItems[currentItemType].count <= 0 ) {
			if( GHGlobal.ShowDebugLog ) Debug.Log( "error "+currentItemType.ToString() +", Count :"+haveItems[currentItemType].ToString());
			return;
		}
		haveItems[currentItemType].count--;

		if( haveItems[currentItemType].useableItem != null )
		{
			// Throwing items act through a new instance spawned at the player, while plain use
			// items fire the event on the stored prefab's own component.
			if( haveItems[currentItemType].useableItem.GetUseType == UseableItem.UseType.throwing )
			{
				GameObject throwObj = (GameObject)TG.Instantiate(haveItems[currentItemType].useablePrefab,player.transform.position,Quaternion.identity);
				UseableItem useableScript = throwObj.GetComponent<UseableItem>();
				useableScript.fromPlayer = player;
				useableScript.OnUseItemEvent(player);

			}else if( haveItems[currentItemType].useableItem.GetUseType == UseableItem.UseType.use ){
				haveItems[currentItemType].useableItem.OnUseItemEvent(player);
			}
		}
		// Once the last one is used, the entry is removed and the selection moves to a neighbor.
		if (haveItems[currentItemType].count <= 0) {

			PopItem(currentItemType);
		}

		RefreshItemInfo();
	}

	void PushNewItem( DropedItem newItem )
	{
		// An existing entry of the same type would be replaced and the type appended to the order
		// again, so PickUpItem calls this only when the type is absent.
		haveItems[newItem.GetType()] = new UseableItemInfo(newItem.useableItemPrefab,newItem.useableItemCount);
		haveItemOrder.Add(newItem.GetType());
	}
	int GetItemIndex( System.Type popItem )
	{
		for( int i = 0; i < haveItemOrder.size; i ++ ){
			if( haveItemOrder[i] == popItem ){
				return i;
			}
		}
		return -1;
	}
	void PopItem( System.Type popItem )
	{
		// The index is read before removal so the new selection is relative to the old position:
		// removing C from A, B, C selects B, and removing A selects the new last entry.
		int index = GetItemIndex(popItem);
		haveItemOrder.Remove(popItem);
		haveItems.Remove(popItem);
		if( haveItemOrder.size == 0 )
		{
			currentItemType = player.GetType();
		}
		else
		{
			if(index == 0) {
				currentItemType = haveItemOrder[haveItemOrder.size-1];
			} else {
				currentItemType = haveItemOrder[index-1];
			}
		}
		
		
		RefreshItemInfo();
	}
	#endregion

	void UsePickUpItem ()
	{
		
		DropedItem item = DropedItem.GetNearestPickupableItem(transform.position);
		if (item == null) {
			return;
		}
		if (item) {
			UseItem(item);
		}
	}	

	public void UseItem(DropedItem dropedItem){	
		// Nothing is stored in the inventory on this path; the item's effect is applied
		// immediately.
		StartCoroutine(player.SetSpeedPow(0, pickUpItemSpeedMin, pickUpItemSpeedMax, pickUpItemSpeedInterval,false ));
		player.PlayAnimation(AniKind.pickUpItem);
		dropedItem.OnPickUpEvent(player);
		player.PlayAnimation(AniKind.pickUpItem);
		player.LockActionDuration(0.2f);
		if( dropedItem.useableItemPrefab == null ) return;
		UseableItem useable = dropedItem.useableItemPrefab.GetComponent<UseableItem>();
		// Throwing items spawn a fresh instance at the player and act through that copy.
		if( useable.GetUseType == UseableItem.UseType.throwing ){
			GameObject throwObj = (GameObject)TG.Instantiate(dropedItem.useableItemPrefab,player.transform.position,Quaternion.identity);
			UseableItem useableScript = throwObj.GetComponent<UseableItem>();
			useableScript.fromPlayer = player;
			useableScript.OnUseItemEvent(player);
		}
	}		
		
	void PickUpItem ()
	{
		
		player.PlayAnimation(AniKind.pickUpItem);
		StartCoroutine(player.SetSpeedPow(0, pickUpItemSpeedMin, pickUpItemSpeedMax, pickUpItemSpeedInterval,false ));
		DropedItem item = DropedItem.GetNearestPickupableItem(transform.position);
		
		if (item) {
			// The destroy is delayed 0.2 seconds, so the pickup event and the type and count reads
			// below still run on a live object.
			Destroy(item.transform.root.gameObject,0.2f);
			item.OnPickUpEvent(player);
			if( item.useableItemPrefab == null ) return;


			System.Type type = item.GetType();
			if( !haveItems.ContainsKey( type ) )
			{
				PushNewItem(item);
			}
			else
			{
				haveItems[type].count = haveItems[type].count + item.useableItemCount;
			}
			// Both fields start null, so the first type picked up becomes the current selection.
			if( currentItemType == defaultItemType )
			{
				currentItemType = type;
			}
			RefreshItemInfo();
		}

	}

	void RefreshItemInfo()
	{
		if( debugInfo )
		{
			StringBuilder sb = new StringBuilder();
			// The current type comes first, then one line per held type with its count, in the
			// dictionary's enumeration order.
			sb.AppendFormat("{0}\n\n",currentItemType);
			foreach(KeyValuePair<System.Type,UseableItemInfo> info in haveItems ){
				sb.AppendFormat("{0} : {1}\n",info.Key.ToString(),info.Value.count.ToString());
			}
			debugText.text = sb.ToString();
		}

	}




	
	/// <summary>
	/// Inventory entry holding the prefab, its UseableItem component when a prefab is given, and
	/// the remaining count.
	/// </summary>
	class UseableItemInfo {
		public GameObject useablePrefab;
		public UseableItem useableItem;
		public int  count;
		public UseableItemInfo( GameObject _useablePrefab, int _count)
		{
			useablePrefab = _useablePrefab;
			count         = _count;
			if( _useablePrefab )
			{
				useableItem = _useablePrefab.GetComponent<UseableItem>();
			}
		}
	}
}
