// Stand-in for the studio's OneStore billing wrapper (MadOneStoreIAP): only its test-purchase switch
// is used; purchases go through the MadIAP stand-in.
public static class MadOneStoreIAP
{
	public static bool TestPurchase { get; set; }
}
