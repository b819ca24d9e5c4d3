using System;

/// <summary>
/// Base of the dominate (royal) mode requests sent to the battle server. It carries the request
/// fields (counter, userUID, requestTime) so that a request relayed back to both players tells
/// by userUID whose command it is; each subclass sets its own command and appends its body.
/// </summary>
public class SMESSAGE_DOMINTE_REQUEST : SMESSAGE_REQUEST
{
	public SMESSAGE_DOMINTE_REQUEST() : base()
	{
	}
}
