using UnityEngine;

/// <summary>
/// The driving script on each car prefab; the menu's preview switches it off.
/// </summary>
public class carDriver : MonoBehaviour {
}
