/*
 * Loads reward tiers from the "Ranking" code table. Keys are the prefix plus a 1-based index,
 * formatted with the caller's pattern and read in order until the first missing entry or after 100
 * tries. Each entry's first field is parsed as the rank, and the next three go into a
 * REWARD_OBJECT. If parsing throws, the error is logged together with the raw codes, and any
 * entries added before the failure stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RankingRewardInfo
{
    public List<RANKING_REWARD_INFO> iwRewardInfo = new List<RANKING_REWARD_INFO>();

    const int MaxTryCount = 100;
    public RankingRewardInfo(string codeKeyPrefix, string codeFormatStr)
    {
        try
        {
            for (int i = 0; i < MaxTryCount; i++)
            {
                // "{0}{1}" turns prefix "MARankReward" into "MARankReward1", while "{0}{1:00}"
                // pads the index to "MAPercentReward01".
                var codeKey = String.Format(codeFormatStr, codeKeyPrefix, i + 1);
                var log = CodeMGR.GetCode("Ranking", codeKey);
                if (log == null || log.Count == 0)
                {
                    break;
                }

                if (GHGlobal.ShowDebugLog)
                {
                    StringBuilder sb = new StringBuilder();
                    log.ForEach(x => sb.AppendLine(x));
                    Debug.Log(String.Format("{0} : {1}", codeKey, sb.ToString()));
                }
                // Needs at least four numeric fields: a non-number throws a format error, and
                // fewer fields throw an index error. Either one ends up in the catch.
                RANKING_REWARD_INFO iwRewardItem =
                        new RANKING_REWARD_INFO(int.Parse(log[0]),
                            new REWARD_OBJECT(int.Parse(log[1]), 0, int.Parse(log[2]),
                                int.Parse(log[3])));

                iwRewardInfo.Add(iwRewardItem);
            }
            
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(String.Format("{0} Count : {1}", codeKeyPrefix, iwRewardInfo.Count));
            }
        }
        catch (Exception e)
        {
            Debug.Log(String.Format("Ranking {0}, {1}", codeKeyPrefix, e.ToString()));

            for (int i = 0; i < MaxTryCount; i++)
            {
                // The dump always uses the unpadded "{0}{1}" key, whatever pattern the constructor
                // was given, and stops at the first null lookup.
                var codeKey = String.Format("{0}{1}", codeKeyPrefix, i + 1);
                var log = CodeMGR.GetCode("Ranking", codeKey, true);
                if (log == null)
                {
                    break;
                }
                log.ForEach(x => Debug.Log(x));
            }            
        }
    }        
}
