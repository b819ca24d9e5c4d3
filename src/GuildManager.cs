/*
 * Holds the user's guild membership record, plus the most recently loaded details and member list
 * of that guild, and answers role questions from the membership class value. GetRequestMyGuildInfo
 * chains two server requests, guild info and then member list, and stores both before invoking its
 * callback. SetNoGuild clears all three fields.
 */
using UnityEngine;
using System.Collections.Generic;
using static Server.MsgStruct;
using static Definition;

public class GuildManager
{
    public DATA_GUILD_INFO UserGuildInfo;
    public SMESSAGE_RESULT_GUILD_INFO MyGuildInfo;
    public List<GUILD_MEMBER_INFO> MyGuildMember;
    private GuildManager() {   }
    public static readonly GuildManager instance = new GuildManager();

    public void SetNoGuild()
    {
        UserGuildInfo.Reset();
        MyGuildInfo = null;
        MyGuildMember = null;
    }

    /// <summary>
    /// After the server renamed the guild: the user's guild and the loaded guild info take the new name.
    /// </summary>
    public void GuildNameChange(string changeGuildName)
    {
        UserGuildInfo.strGuildName = changeGuildName;
        if (MyGuildInfo != null)
            MyGuildInfo.strName = changeGuildName;
    }

    /// <summary>
    /// Operators are the master and the OPERATE class. Applicants in the REQUEST class count
    /// neither as operators nor, in isGuildMember, as members.
    /// </summary>
    public bool isClassOperator()
    {
        return UserGuildInfo.nClass == (short)GUILD_CLASS.MASTER || UserGuildInfo.nClass == (short)GUILD_CLASS.OPERATE;
    }
    public bool isGuildRequestMamber()
    {
        return UserGuildInfo.nClass == (short)GUILD_CLASS.REQUEST;
    }
    public bool isGuildSubMaster()
    {
        return UserGuildInfo.nClass == (short)GUILD_CLASS.OPERATE;
    }
    public bool isGuildMaster()
    {
        return UserGuildInfo.nClass == (short)GUILD_CLASS.MASTER;
    }
    public bool isGuildMember()
    {
        return UserGuildInfo.nClass == (short)GUILD_CLASS.MEMBER || UserGuildInfo.nClass == (short)GUILD_CLASS.OPERATE || UserGuildInfo.nClass == (short)GUILD_CLASS.MASTER;
    }

    public bool GetRequestMyGuildInfo(System.Action cb)
    {
        // If both the guild id and the state are zero, the callback runs at once and false is
        // returned. Otherwise true is returned immediately, and the callback runs later, after
        // both replies have been stored.
        if (UserGuildInfo.eidGuild == 0 && UserGuildInfo.nState == 0)
        {
            if(cb != null)
                cb();
            return false;
        }

        GetRequestGuildInfoAndGuildMember(UserGuildInfo.eidGuild, (guildInfo, memberInfo) => 
        {
            MyGuildInfo = guildInfo;
            MyGuildMember = memberInfo.listGuildMemberInfo;

            if (cb != null)
                cb();

        });

        return true;
    }

    public void GetRequestGuildInfoAndGuildMember(long guildUID, System.Action<SMESSAGE_RESULT_GUILD_INFO, SMESSAGE_RESULT_GUILD_MEMBER_LIST> cb)
    {
        // With a null callback no request is sent, because the replies would have nowhere to go.
        if (cb == null)
            return;

        // The member-list request is sent only from inside the guild-info reply handler. The
        // replies therefore arrive in that order, and cb receives both together.
        ServerMessage.CallBackFn recvCB1 = (guildInfo) => 
        {
            SMESSAGE_RESULT_GUILD_INFO msgGuildInfo = new SMESSAGE_RESULT_GUILD_INFO(guildInfo);

            ServerMessage.CallBackFn recvCB2 = (member) => 
            {
                SMESSAGE_RESULT_GUILD_MEMBER_LIST msgMemberInfo = new SMESSAGE_RESULT_GUILD_MEMBER_LIST(member);
                cb(msgGuildInfo, msgMemberInfo);
            };

            ServerMessage.instance.RequestGuildMemberList(guildUID, Protocol.CGNETMESSAGE_RESULT_GUILD_MEMBER_LIST, recvCB2);
        };

        ServerMessage.instance.RequestGuildInfo(guildUID, Protocol.CGNETMESSAGE_RESULT_GUILD_INFO, recvCB1);
    }
}
