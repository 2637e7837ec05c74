/*
 * isInMenu is true whenever any Menus flag is set in the shared static activeMenus.
 */
using UnityEngine;

namespace TorriRio {
public static class PlayerStateInfo
{
	public static Menus activeMenus;

    [System.Flags] 
    public enum Menus { 
    	None = 0,
    	Tab = 1,
    	Esc = 2,
    };
	private static bool _isInMenu;
	public static bool isInMenu
	{
		get { return activeMenus != Menus.None;}
		set { _isInMenu = isInMenu;}
	}
}
}
