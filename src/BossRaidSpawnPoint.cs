/*
 * Keeps a static registry of scene spawn markers grouped by spawn type and turns a spawn type into
 * a world position. Each marker adds itself in Awake and removes itself in OnDestroy, so
 * GetPosition only sees markers that are alive in the scene. A Player-type marker also copies its
 * customSpawnPositions list into a static map, keyed by each entry's index cast to SpawnType.
 * GetPosition falls back to that map when no marker of the requested type exists, placing the
 * point around the player or the boss. When neither source knows the type, GetPosition returns the
 * zero vector.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossRaidSpawnPoint : MonoBehaviour {
	public enum SpawnType : int {
		Player = -2,
		Boss = -1,
		Random = 0,
		Melee = 1,
		Range = 2,
		Center = 3
	}
	
	public SpawnType spawnType;
	public float distance;

	/// <summary>
	/// Shared by every marker: maps each spawn type to the markers registered for it. A type's
	/// entry is removed with its last marker, so ContainsKey means at least one marker exists.
	/// </summary>
	public static Dictionary<SpawnType, List<BossRaidSpawnPoint>> instances = new Dictionary<SpawnType, List<BossRaidSpawnPoint>>();
	
	public List<CustomSpawnPosition> customSpawnPositions = new List<CustomSpawnPosition>();
	/// <summary>
	/// Filled only by a Player-type marker's Awake. Each fill clears the map first, so with several
	/// Player markers the one whose Awake runs last wins.
	/// </summary>
	public static Dictionary<SpawnType, CustomSpawnPosition> s_CustomSpawnPositions = new Dictionary<SpawnType, CustomSpawnPosition>();
	public static Vector3 GetPosition( SpawnType spawnTypeIndex, bool userRandom = true ) {

		Vector3 sampledPos = Vector3.zero;
		
		SpawnType type = spawnTypeIndex;
		if (instances.ContainsKey( type ) == true) {
			// 정해진 랜덤이 있으니 그걸 실행합니다.
			List<BossRaidSpawnPoint> spawnPointList = instances[ type ];
			// Picks one registered marker uniformly. The list cannot be empty here, because
			// OnDestroy drops the key together with the last marker.
			BossRaidSpawnPoint selectedSpawnPoint = spawnPointList[ Random.Range( 0, spawnPointList.Count ) ];
			if (userRandom == true) {
				float randomX, randomZ;
				// The offset is uniform in [-distance, distance] on X and Z, so the area is a
				// square around the marker rather than the drawn sphere. For example, distance 5
				// gives an offset from -5 to 5 on each axis, and Y keeps the marker's height.
				randomX = Random.Range(0.0f, selectedSpawnPoint.distance * 2.0f) - selectedSpawnPoint.distance;
				randomZ = Random.Range(0.0f, selectedSpawnPoint.distance * 2.0f) - selectedSpawnPoint.distance;
				
				sampledPos = selectedSpawnPoint.transform.position + new Vector3(randomX, 0.0f, randomZ);
				
				return sampledPos;
			} else {
				return selectedSpawnPoint.transform.position;
			}
		} else {
			// 커스텀한 타입이 있음은 거고, 그걸 실행한다.
			if (s_CustomSpawnPositions.ContainsKey( spawnTypeIndex ) == true) {
				CustomSpawnPosition currentCustomSpawnPosition = s_CustomSpawnPositions[ spawnTypeIndex ];
				switch (currentCustomSpawnPosition.spawnType) {
					case CustomSpawnPosition.FromSpawnType.FromPlayer:
						// Both components range over [-1, 1], so the direction may face any side,
						// and the point lands at exactly distance from the player.
						Vector3 randomDirFromPlayer = new Vector3( Random.Range( -1.0f, 1.0f ), 0.0f, Random.Range( -1.0f, 1.0f ) );
						randomDirFromPlayer.Normalize();
						sampledPos = Player.SelectPlayer.transform.position + ( currentCustomSpawnPosition.distance * randomDirFromPlayer );
						return sampledPos;
						
					case CustomSpawnPosition.FromSpawnType.FromBoss:
						Vector3 randomDirFromBoss = new Vector3( Random.Range( -1.0f, 1.0f ), 0.0f, Random.Range( -1.0f, 1.0f ) );
						randomDirFromBoss.Normalize();
						sampledPos = BossRaidWarManager.instance.GetBossPos() + ( currentCustomSpawnPosition.distance * randomDirFromBoss );
						return sampledPos;

					default:
						Debug.LogError( string.Format( "Invalid type : {0}", currentCustomSpawnPosition.spawnType ) );
						break;
				}
			}				
		}
		return sampledPos;
	}

	public Color viewColor = Color.red;
	private void OnDrawGizmos() {
		// A marker with zero distance draws nothing, since it adds no random offset either.
		if (distance == 0f) {
			return;
		}
		Gizmos.color = viewColor;
		Gizmos.DrawWireSphere(transform.position, distance);
	}
	
	void Awake() {
		if (instances.ContainsKey( spawnType ) == false) {
			instances[ spawnType ] = new List<BossRaidSpawnPoint>();
		}
		
		if (instances[ spawnType ].Contains( this ) == false) {
			instances[ spawnType ].Add( this );
		}
		
		if (spawnType == SpawnType.Player) {
			// Clearing before refilling means a later Player marker replaces the custom entries
			// instead of merging with them.
			s_CustomSpawnPositions.Clear();
			for (int i = 0; i < customSpawnPositions.Count; i++) {
				s_CustomSpawnPositions[ (SpawnType)customSpawnPositions[ i ].index ] = customSpawnPositions[ i ];
			}
		}
	}
	
	void OnDestroy() {
		if (instances.ContainsKey( spawnType ) == false) {
			Debug.LogWarning( "instances.ContainsKey( spawnType ) == false" );
			return;
		}
		
		instances[ spawnType ].Remove( this );
		if (instances[ spawnType ].Count == 0) {
			instances.Remove( spawnType );
		}
		
		if (spawnType == SpawnType.Player) {
			s_CustomSpawnPositions.Clear();
		}
	}
}
