/*
 * Holds a private static reference of its own type and a public boolean flag, both declared in
 * this part of a partial class.
 */
using UnityEngine;

public partial class NotificationCenter
{
	private static NotificationCenter instance;

	public bool LoaderTimeoutPurchaseShow;
}
