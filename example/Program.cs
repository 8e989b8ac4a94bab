// The example plays Unity's part: it builds the scenes (Scenes.cs), starts at "menu", runs the frames
// and reads commands from standard input, one a line, printing the screen after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scenes.Start();
Host.Frame();
Show();
for (string line; !Host.quit && (line = Console.ReadLine()) != null;) {
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	int frames = 1;
	try {
		Transform car = Scenes.Find<Car>()?.transform;
		switch (w[0]) {
			case "click": Scenes.Click(w[1], w.Length > 2 ? w[2] : null); break;
			case "press": Host.pressed = w[1]; break;
			case "key": Host.key = Enum.Parse<KeyCode>(w[1]); break;
			case "frames": frames = int.Parse(w[1]); break;
			case "enter": Scenes.Enter(w[1]); break;
			case "move": car.position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])); break;
			case "roll": car.rotation = Quaternion.Euler(0, 0, float.Parse(w[1])); break;
			default: Console.WriteLine("commands: click METHOD [ARG], press TEXTURE, key KEY, frames N, enter NAME, move X Y Z, roll DEGREES"); continue;
		}
		for (int i = 0; i < frames; i++) Host.Frame();
	}
	catch (Exception e) {
		Console.WriteLine("error: " + e.Message);
	}
	Show();
}

// The screen: what OnGUI drew, the active menu objects, the car and its forces.
static void Show() {
	Console.WriteLine("== " + Host.scene);
	foreach (string d in Host.drawn) Console.WriteLine("  " + d);
	foreach (GameObject o in Host.objects.Where(o => o.activeInHierarchy)) {
		Rigidbody rb = o.GetComponent<Rigidbody>();
		if (rb != null) {
			Console.WriteLine("  car " + o.name + " at " + o.transform.position + " facing " + o.transform.rotation * new Vector3(0, 0, 1) + " up " + o.transform.up
				+ string.Concat(rb.forces.Select(f => ", force " + f.force + " at " + f.position)));
		}
		else if (Host.scene == "menu" && o.GetComponent<WheelController>() == null) {
			Text t = o.GetComponent<Text>();
			Image i = o.GetComponent<Image>();
			Button b = o.GetComponent<Button>();
			Console.WriteLine("  " + o.name + (t != null ? " \"" + t.text + "\"" : "") + (i != null ? " [" + i.sprite.name + "]" : "")
				+ (b != null && !b.interactable ? " (off)" : ""));
		}
	}
}
