/*
 * Caches profiles fetched through Hanoi.Orange and gives callers index-based handles into that
 * cache. Loads append each ProfileInfo to _profileList and each DetailProfileInfo to
 * _detailProfileList. The HSPProfile, HSPDetailedProfile or HSPMyProfile returned to the caller
 * carries only the position of its entry, and the Get methods read fields back by that position.
 * Most requests take an integer handle instead of a callback; they look the callback up in
 * HSPCallbackHandler when Orange answers and unregister it after invoking it. Every response is
 * translated the same way: success gives HSPSERVICE 0, code 1 gives 4098, code 4 passes DetailCode
 * through and other codes give 1, except that LoadProfile also maps code 3 to 4099.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NE.Hsp
{
    public class HspProfileImpl
    {
        /// <summary>
        /// Created on the first read of Instance; the caches live as long as this instance.
        /// </summary>
        private static HspProfileImpl _instance = null;
        public static HspProfileImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HspProfileImpl();
                }
                return _instance;
            }
        }

        public HspProfileImpl()
        {
        }

        /// <summary>
        /// Entries are only appended, and no member of this class removes or reorders them, so an
        /// index handed out earlier keeps pointing at the same entry.
        /// </summary>
        private List<Hanoi.ProfileInfo> _profileList = new List<Hanoi.ProfileInfo> ();
        /// <summary>
        /// This list has its own index space: a detailed-profile index does not refer to the same
        /// position in _profileList.
        /// </summary>
        private List<Hanoi.DetailProfileInfo> _detailProfileList = new List<Hanoi.DetailProfileInfo>();

        public void LoadProfile(long[] memberNos, int count, int handle)
        {
            // The member numbers are copied into a list for Orange.Profile, and the answer arrives
            // later through the delegate.
            List<long> members = new List<long>(memberNos);

            Hanoi.Orange.Profile(members, delegate(OrangeResult result, Dictionary<long,Hanoi.ProfileInfo> profiles)
             {
                // The callback is fetched only when the response arrives and is cast to the
                // load-profiles type. A missing or differently typed entry gives null, and then no
                // callback runs and the handle stays registered.
                HSPProfile.HSPLoadProfilesCB callback = HSPCallbackHandler.GetCallback(handle) as HSPProfile.HSPLoadProfilesCB;
                
				List<HSPProfile> hspProfiles = new List<HSPProfile>();
                HSPResult ret = null;
                
                string message;
                
                if (result.IsSuccess())
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 0, 0, message);

                    // One HSPProfile is created per returned entry, in the dictionary's
                    // enumeration order, which need not match memberNos. Each position comes from
                    // IndexOf, which returns the first equal entry, so a profile equal to one
                    // cached earlier maps to the earlier index.
                    foreach (KeyValuePair<long,Hanoi.ProfileInfo> keyValue in profiles)
                    {
                        _profileList.Add ( keyValue.Value );
                        hspProfiles.Add(new HSPProfile(_profileList.IndexOf(keyValue.Value)));
                    }
                }
                else if (result.Code == 1)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                }
                else if (result.Code == 4)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                }
                else if (result.Code == 3)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4099, 0, message);
                }
                else
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 1, 0, message);
                }
                
                if(callback != null)
                {
                    callback.OnProfilesLoad(hspProfiles, ret);
                    // Unregistering right after the call means each handle serves exactly one
                    // response.
                    HSPCallbackHandler.UnregisterCallback(handle);
                }
             });
        }

        public void LoadDetailProfile(int profileNum, int handle)
        {
            // An index at or beyond the cached count does nothing: no request is sent and no
            // callback runs.
            if (_profileList.Count > profileNum)
            {
                // The member number is taken from the cached basic profile at position profileNum.
                Hanoi.Orange.DetailProfile(_profileList[profileNum].MemberNo, delegate(OrangeResult result, Hanoi.DetailProfileInfo profile)
                     {
                        HSPProfile.HSPLoadDetailedProfileCB callback = HSPCallbackHandler.GetCallback(handle) as HSPProfile.HSPLoadDetailedProfileCB;
                         
                        HSPResult ret = null;
                
                        string message;
                        
                        if (result.IsSuccess())
                        {
                            message = result.Message;
                            ret = new HSPResult("HSPSERVICE", 0, 0, message);
                             
                            // Only successful results are added to the detail cache.
                            _detailProfileList.Add(profile);
                        }
                        else if (result.Code == 1)
                        {
                            message = result.Message;
                            ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                        }
                        else if (result.Code == 4)
                        {
                            message = result.Message;
                            ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                        }
                        else
                        {
                            message = result.Message;
                            ret = new HSPResult("HSPSERVICE", 1, 0, message);
                        }
                        
                        if(callback != null)
                        {
                            // On failure, profile is not added, so IndexOf gives -1 unless an
                            // equal entry was stored earlier. The caller still receives an
                            // HSPDetailedProfile carrying that index.
                            callback.OnDetailedProfileLoad(new HSPDetailedProfile(_detailProfileList.IndexOf(profile)), ret);
                            HSPCallbackHandler.UnregisterCallback(handle);
                        }
                     });
            }
        }

        public void LoadMyProfile(HSPMyProfile.HSPLoadMyProfileCB callback)
        {
            // Requests a single profile for Hanoi.Orange.MemberNo through the same Orange call
            // that LoadProfile uses.
            List<long> myProfileList = new List<long>();
            myProfileList.Add(Hanoi.Orange.MemberNo);

            Hanoi.Orange.Profile(myProfileList, delegate(OrangeResult result, Dictionary<long, Hanoi.ProfileInfo> profiles)
                         {
                             HSPResult ret = null;
                             // Stays 0 on failure or an empty response, so HSPMyProfile then
                             // refers to whatever entry sits at position 0.
                             int index = 0;
				             string message;
                             
                             if (result.IsSuccess())
                             {
                                 message = result.Message;
                                 ret = new HSPResult("HSPSERVICE", 0, 0, message);

                                 foreach (KeyValuePair<long, Hanoi.ProfileInfo> keyValue in profiles)
                                 {
                                     _profileList.Add(keyValue.Value);
                                     // If several profiles come back, index ends at the last one's
                                     // position.
                                     index = _profileList.IndexOf(keyValue.Value);
                                 }
                             }
                             else if (result.Code == 1)
                             {
                                 message = result.Message;
                                 ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                             }
                             else if (result.Code == 4)
                             {
                                 message = result.Message;
                                 ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                             }
                             else
                             {
                                message = result.Message;
                                 ret = new HSPResult("HSPSERVICE", 1, 0, message);
                             }
                             
                             // This method receives its callback directly, so no handle is looked
                             // up or unregistered.
                             if (callback != null)
                             {
                                 callback.OnMyProfileLoad(new HSPMyProfile(index), ret);
                             }
                         });
        }
        
        public Int64 GetMemberNo(Int32 index)
        {
            // Each getter checks only that the index is below the list's count. Out of range,
            // GetMemberNo returns -1, GetAge returns -1, the string getters return null and
            // GetGender returns 0.
            if (_profileList.Count > index)
            {
                return _profileList[index].MemberNo;
            }
            
            return -1;
        }
        
        public string GetNickname(Int32 index)
        {
            if (_profileList.Count > index)
            {
                return _profileList[index].Nickname;
            }
            
            return null;
        }
        
        public string GetProfileImageURL(Int32 index, bool isThumbnail)
        {
            if (_profileList.Count > index)
            {
                // isThumbnail chooses ThumbnailURL; otherwise PhotoURL is returned.
                if (isThumbnail)
                {
                    return _profileList[index].ThumbnailURL;
                }

                return _profileList[index].PhotoURL;
            }
            
            return null;
        }

        public string GetLastLoginDate(Int32 index)
        {
            if (_profileList.Count > index)
            {
                return _profileList[index].LastLoggedInTime;
            }

            return null;
        }
        
        public Int32 GetAge(Int32 index)
        {
            // Age, gender and today words read _detailProfileList, so they need an index from
            // LoadDetailProfile, not one from LoadProfile.
            if (_detailProfileList.Count > index)
            {
                return _detailProfileList[index].Age;
            }
            
            return -1;
        }
        
        public Int32 GetGender(Int32 index)
        {
            if (_detailProfileList.Count > index)
            {
                // Male gives 1, Female gives 2 and any other value gives 0. Because an
                // out-of-range index also gives 0, a result of 0 does not tell a missing entry
                // from an unset gender.
                switch (_detailProfileList[index].Gender)
                {
                case Hanoi.GenderType.Male:
                    return 1;
                case Hanoi.GenderType.Female:
                    return 2;
                default:
                    return 0;
                }
            }
            
            return 0;
        }
        
        public string GetTodayWords(Int32 index)
        {
            if (_detailProfileList.Count > index)
            {
                return _detailProfileList[index].StatusMessage;
            }
            
            return null;
        }
        
        public void ReportNickname(string nickname, Int32 handle)
        {
            // The response is mapped like the loads and delivered to the HSPReportNicknameCB
            // registered under handle, which is then unregistered.
            Hanoi.Orange.ModifyNickname(nickname, delegate(OrangeResult result)
            {
                HSPMyProfile.HSPReportNicknameCB callback = HSPCallbackHandler.GetCallback(handle) as HSPMyProfile.HSPReportNicknameCB;
                
                HSPResult ret = null;
                
                string message;
                
                if (result.IsSuccess())
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 0, 0, message);
                }
                else if (result.Code == 1)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                }
                else if (result.Code == 4)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                }
                else
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 1, 0, message);
                }
                
                if(callback != null)
                {
                    callback.OnReport(ret);
                    HSPCallbackHandler.UnregisterCallback(handle);
                }
            });
        }
        
        public void ReportBirthDate(int year, int month, int day, Int32 handle)
        {
            // The month and day are zero padded to two digits, so 2001, 2, 3 becomes "20010203".
            Hanoi.Orange.ModifyAge(string.Format("{0}{1:D2}{2:D2}", year, month, day), delegate(OrangeResult result)
                                   {
                // The lookup and unregister steps follow the same pattern as ReportNickname, cast
                // to the birth-date callback type.
                HSPMyProfile.HSPReportBirthDateCB callback = HSPCallbackHandler.GetCallback(handle) as HSPMyProfile.HSPReportBirthDateCB;
                
                HSPResult ret = null;
                
                string message;
                
                if (result.IsSuccess())
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 0, 0, message);
                }
                else if (result.Code == 1)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                }
                else if (result.Code == 4)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                }
                else
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 1, 0, message);
                }
                
                if(callback != null)
                {
                    callback.OnReport(ret);
                    HSPCallbackHandler.UnregisterCallback(handle);
                }
            });
        }
        
        public void ReportGender(HSPDetailedProfile.HSPGender gender, Int32 handle)
        {
            // Only male and female are mapped; any other HSPGender value is sent as None.
            Hanoi.GenderType ogt = Hanoi.GenderType.None;

            switch (gender)
            {
            case HSPDetailedProfile.HSPGender.HSP_GENDER_MALE:
                ogt = Hanoi.GenderType.Male;
                break;
                
            case HSPDetailedProfile.HSPGender.HSP_GENDER_FEMALE:
                    ogt = Hanoi.GenderType.Female;
                break;
            }
        
            Hanoi.Orange.ModifyGender(ogt, delegate(OrangeResult result)
            {
                HSPMyProfile.HSPReportGenderCB callback = HSPCallbackHandler.GetCallback(handle) as HSPMyProfile.HSPReportGenderCB;
                
                HSPResult ret = null;
                
                string message;
                
                if (result.IsSuccess())
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 0, 0, message);
                }
                else if (result.Code == 1)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                }
                else if (result.Code == 4)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                }
                else
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 1, 0, message);
                }
                
                if(callback != null)
                {
                    callback.OnReport(ret);
                    HSPCallbackHandler.UnregisterCallback(handle);
                }
            });
        }
        
        public void ReportTodayWords(string todayWords, Int32 handle)
        {
            // The today words are stored as Orange's status message, which GetTodayWords reads
            // back after a detailed-profile load.
            Hanoi.Orange.ModifyStatusMessage(todayWords, delegate(OrangeResult result)
                                             {
                HSPMyProfile.HSPReportTodayWordsCB callback = HSPCallbackHandler.GetCallback(handle) as HSPMyProfile.HSPReportTodayWordsCB;
                
                HSPResult ret = null;
                
                string message;
                
                if (result.IsSuccess())
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 0, 0, message);
                }
                else if (result.Code == 1)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 4098, 0, message);
                }
                else if (result.Code == 4)
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", result.DetailCode, 0, message);
                }
                else
                {
                    message = result.Message;
                    ret = new HSPResult("HSPSERVICE", 1, 0, message);
                }
                
                if(callback != null)
                {
                    callback.OnReport(ret);
                    HSPCallbackHandler.UnregisterCallback(handle);
                }
            });
        }
    }
}
