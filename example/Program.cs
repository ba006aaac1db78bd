/*
 * Reads commands from standard input, one a line, and applies each to the running game through
 * Host until quit is requested or input ends. Main sets the prefs path, registers the scenes,
 * loads Start and lets 2.5 seconds run before the first prompt. After each command it lets another
 * 0.1 seconds run so that the command's effects show. When Find, Car or Position fail, they print
 * a message and return null, and the command then does nothing.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>Starts the game and drives it from typed lines, one command a line (see Help).</summary>
public static class Program {
	const string Help =
		"click <object name>   touch that object, e.g. click Options (Button)\n" +
		"type <text>           type the text into the selected input field and submit it\n" +
		"key <KeyCode>         press a key for one frame, e.g. key P\n" +
		"wait <seconds>        let that many seconds of frames run\n" +
		"touch <object name>   the car touches that object, e.g. touch Coin 1\n" +
		"leave <x> <y>         the car takes off from the ground and flies to x y\n" +
		"land <x> <y>          the car lands on the ground at x y\n" +
		"show                  the active labels with their text and the active sprites\n" +
		"quit                  quit (the savegame is written)\n" +
		"help                  this list";

	public static void Main() {
		Host.playerPrefsPath = "Hillride.prefs";
		Scenes.Register();
		Host.LoadScene("Start");
		Host.Run(2.5f);
		Console.WriteLine("Type a command a line (help lists them).");
		while (!Host.quitRequested) {
			Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null)
				break;
			// Echoes the line when input is piped, so the transcript shows each command after its
			// prompt.
			if (Console.IsInputRedirected)
				Console.WriteLine(line);
			try {
				Execute(line.Trim());
				// Once quit is requested, no more frames are run.
				if (!Host.quitRequested)
					Host.Run(0.1f);
			} catch (Exception e) {
				// A failing command only prints its exception; the loop goes on with the next
				// line.
				Console.WriteLine("Error: " + e);
			}
		}
		if (!Host.quitRequested)
			Application.Quit();
	}

	static void Execute(string line) {
		// Splits at the first space only, so "touch Coin 1" gives the command touch and the
		// argument "Coin 1".
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
		GameObject target, car;
		float[] position;
		switch (command.ToLowerInvariant()) {
		case "":
			break;
		case "click":
			if ((target = Find(argument)) != null) {
				Host.PressMouseButton(0);
				Host.Click(target);
			}
			break;
		case "type":
			if (Host.selectedObject == null || Host.selectedObject.GetComponent<UIInput>() == null)
				Console.WriteLine("No input field is selected: click one first.");
			else
				Host.Type(argument + "\n");
			break;
		case "key":
			KeyCode key;
			// Enum.TryParse also accepts numbers, so IsDefined rejects values that are not a
			// KeyCode and the digit check rejects numeric input entirely; an empty argument fails
			// TryParse before argument[0] is read.
			if (Enum.TryParse(argument, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(argument[0])) {
				Host.PressKey(key);
				Host.Step();
			} else
				Console.WriteLine("Unknown key '" + argument + "'.");
			break;
		case "wait":
			float seconds;
			if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
				Host.Run(seconds);
			else
				Console.WriteLine("wait needs seconds, e.g. wait 2.5");
			break;
		case "touch":
			Collider trigger;		// on the object or, as a coin's, on a child
			if ((car = Car()) != null && (target = Find(argument)) != null)
				Host.TriggerEnter(car, (trigger = Global.FindComponentInChilds<Collider>(target, true)) != null ? trigger.gameObject : target);
			break;
		case "leave":
			if ((car = Car()) != null && (position = Position(argument)) != null) {
				// Leaving ends the contact before the car is moved, while land moves the car first
				// and then starts the contact at its new place.
				Host.CollisionExit(car);
				car.transform.position = new Vector3(position[0], position[1], car.transform.position.z);
			}
			break;
		case "land":
			if ((car = Car()) != null && (position = Position(argument)) != null) {
				car.transform.position = new Vector3(position[0], position[1], car.transform.position.z);
				Host.CollisionEnter(car);
			}
			break;
		case "show":
			Console.WriteLine("Scene: " + Application.loadedLevelName);
			foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
				Console.WriteLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
			foreach (UISprite sprite in (UISprite[])UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
				Console.WriteLine("  " + sprite.name + ": [" + sprite.spriteName + "]");
			break;
		case "quit":
			Application.Quit();
			break;
		case "help":
			Console.WriteLine(Help);
			break;
		default:
			Console.WriteLine("Unknown command '" + command + "' (help lists the commands).");
			break;
		}
	}

	static GameObject Find(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null)
			Console.WriteLine("There is no active object named '" + name + "'.");
		return go;
	}

	static GameObject Car() {
		// The first CharacterController found is taken as the car.
		CharacterController car = UnityEngine.Object.FindObjectOfType(typeof(CharacterController)) as CharacterController;
		if (car == null)
			Console.WriteLine("There is no car in this scene.");
		return car == null ? null : car.gameObject;
	}

	static float[] Position(string argument) {
		// Empty entries are dropped, so "30   40" still gives exactly two parts.
		string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return new[] { x, y };
		Console.WriteLine("Give the position as two numbers, e.g. leave 30 40");
		return null;
	}
}
