/*
 * Pairs a server mail record with the UI row object that displays it.
 */
using UnityEngine;

/// <summary>
/// Mail content.
/// </summary>
public class MailContents
{
	public Server.MailInfo		mailInfo;
	public GameObject			itemBox;

	public MailContents(Server.MailInfo mailInfo, GameObject itemBox)
	{
		this.mailInfo = mailInfo;
		this.itemBox = itemBox;
	}
}
