using UnityEngine ;



using Server ;
using Client ;


// 인게임 다용도 유틸리티 ( 유틸도 성격이 다양함 )

public class GHGlobalUtil : MonoBehaviour
{


}
