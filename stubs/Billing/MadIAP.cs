// Stand-in for MadIAP (the studio's billing wrapper over Unity IAP and OneStore): for now only the
// store kinds globalGameData names; the billing issue brings the rest.
public class MadIAP
{
	public enum StoreType
	{
		GOOGLE,
		IOS,
		ONESTORE
	}
}
