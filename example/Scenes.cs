// The host's scenes in their plainest form, built by name as Unity loads them, and the car prefabs;
// the example and the tests start the game through them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {

	public static void Start() {
		foreach (string car in gameData.gd.carClassA) Host.prefabs["Cars/" + car] = () => CarPrefab(car);
		Host.builder = Build;
		Host.Start("menu");
	}

	public static T Find<T>() where T : Component => Host.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

	// A menu button's On Click: that public method of MainMenu, with its argument.
	public static void Click(string method, string arg = null) {
		var m = typeof(MainMenu).GetMethod(method);
		var ps = m.GetParameters();
		m.Invoke(Find<MainMenu>(), ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType) });
	}

	// The car moves into the trigger and gets OnTriggerEnter, as the physics would send it.
	public static void Enter(string trigger) {
		GameObject point = Host.objects.First(o => o.name == trigger);
		Car car = Find<Car>();
		car.transform.position = point.transform.position;
		Host.Send(car.gameObject, "OnTriggerEnter", point.GetComponent<Collider>());
	}

	static void Build(string scene) {
		if (scene == "menu") Menu();
		else if (scene == "levelload") new GameObject("loader").AddComponent<levelLoad>();
		else Stage(scene);
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		return o;
	}

	static Text Label(GameObject parent, string name) => Child(parent, name).AddComponent<Text>();

	static GameObject[] Buttons(GameObject panel, string name, int count, Sprite sprite) => Enumerable.Range(0, count).Select(i => {
		GameObject b = Child(panel, name + i);
		b.AddComponent<Image>().sprite = sprite;
		b.AddComponent<Text>().text = (i + 1) + "";
		b.AddComponent<Button>();
		return b;
	}).ToArray();

	// Panels: 0 main (the banners), 1 free roam (btnLevel), 2 stages of a location (btnLevelN),
	// 3 options, 9 car selection; 4 to 8 are empty.
	static void Menu() {
		GameObject root = new GameObject("menu");
		root.AddComponent<AudioSource>();
		MainMenu m = root.AddComponent<MainMenu>();
		m.uiPanels = Enumerable.Range(0, 10).Select(i => Child(root, "panel" + i)).ToArray();
		m.btnOpen = new Sprite { name = "btnOpen" };
		m.btnLocked = new Sprite { name = "btnLocked" };
		m.btnLevel = Buttons(m.uiPanels[1], "btnLevel", 15, m.btnOpen);
		m.btnLevelN = Buttons(m.uiPanels[2], "btnLevelN", 5, m.btnOpen);
		GameObject options = m.uiPanels[3];
		m.txtMusic = Label(options, "txtMusic");
		m.txtControlType = Label(options, "txtControlType");
		m.txtSteerPos = Label(options, "txtSteerPos");
		m.txtSteerRate = Label(options, "txtSteerRate");
		m.optRRGroup = new[] { Child(options, "optRRGroup") };
		m.txtReturnRate = Label(m.optRRGroup[0], "txtReturnRate");
		m.rrElements = new[] { Child(options, "rrElements") };
		m.btnB1 = Child(m.uiPanels[0], "btnB1");
		m.btnB2 = Child(m.uiPanels[0], "btnB2");
		m.btnB3 = Child(m.uiPanels[0], "btnB3");
		m.btnB4 = Child(m.uiPanels[0], "btnB4");
		m.carSpawnPoint = new GameObject("carSpawnPoint").transform;
		new GameObject("ads").AddComponent<myUAds>().gameId = "example-game";
	}

	// "levelN" and "freeroamN"; stage 5 is the soccer stage.
	static void Stage(string scene) {
		bool free = scene.StartsWith("freeroam");
		GameObject stage = new GameObject("stage");
		stage.AddComponent<AudioSource>();
		MainControl mc = stage.AddComponent<MainControl>();
		mc.level = int.Parse(scene.Substring(free ? 8 : 5));
		mc.levelType = free ? "free" : mc.level == 5 ? "soccer" : "stage";
		foreach (var f in typeof(MainControl).GetFields()) {
			if (f.FieldType == typeof(Texture)) f.SetValue(mc, new Texture { name = f.Name });
			if (f.FieldType == typeof(GUIStyle)) f.SetValue(mc, new GUIStyle());
		}
		mc.carSpawnPoint = Point("carSpawnPoint", 0, "Untagged").transform;
		Point("resetPoint1", 50, "resetPoint");
		Point("resetPoint2", 100, "resetPoint");
		if (!free) Point("finish", 150, "finish");
		new GameObject("fps").AddComponent<FPSDisplay>();
	}

	static GameObject Point(string name, float z, string tag) {
		GameObject p = new GameObject(name) { tag = tag };
		p.AddComponent<Collider>();
		p.transform.position = new Vector3(0, 0.4f, z);
		return p;
	}

	// Resting on the ground, its two wheels' springs half out.
	static GameObject CarPrefab(string name) {
		GameObject car = new GameObject(name);
		car.AddComponent<Rigidbody>();
		car.AddComponent<Car>();
		car.AddComponent<carDriver>();
		car.AddComponent<AudioSource>();
		AR_bar bar = car.AddComponent<AR_bar>();
		bar.WheelL = Wheel(car, "WheelL", -0.8f);
		bar.WheelR = Wheel(car, "WheelR", 0.8f);
		return car;
	}

	static WheelController Wheel(GameObject car, string name, float x) {
		WheelController w = Child(car, name).AddComponent<WheelController>();
		w.transform.localPosition = new Vector3(x, 0, 0);
		w.radius = 0.3f;
		w.springLength = 0.2f;
		return w;
	}
}
