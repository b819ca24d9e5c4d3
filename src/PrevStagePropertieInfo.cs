/// <summary>
/// Snapshot of a stage's earlier settings, kept so they can be restored later.
/// </summary>
public class PrevStagePropertieInfo
{
    public int prev_StageID;                   //이전 스테이지 ID
    public GHGlobal.GameMode prev_GameMode;
    public int prev_MaximumMonsterCount;       //최대몬스터
    public int prev_IgnoreLayer;               // 원격공격 무시할 레이어수
    public bool isSetThisPropertieInfo;        //기존 프로퍼티 셋 정보가 설정되었는지
}
