using UnityEngine;

/// <summary>
/// Shown when a level is won; its next level, restart and menu buttons come from IngamePage.
/// </summary>
public class WinPage : IngamePage {
}
