// Stand-in for Unity's UI (UnityEngine.UI): the text, image and button components, as data.
namespace UnityEngine.UI {

public class Text : Behaviour { public string text; }
public class Image : Behaviour { public Sprite sprite; }
public class Button : Behaviour { public bool interactable = true; }
}
