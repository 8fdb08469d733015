// The host's typed commands (README): the engine's part of a run — time passing, button presses, the back button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class HostCommands
{
	const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	public bool _pQuit { get; private set; }

	/// <summary>Runs one command line and returns what it printed.</summary>
	public string Execute(string line)
	{
		// A blank or whitespace-only line splits into no words, so it prints nothing and returns
		// an empty string.
		List<string> words = Split(line);
		if (words.Count == 0)
		{
			return "";
		}
		string output;
		try
		{
			// Only the command word is lower-cased, so commands ignore case, while type and member
			// names in the arguments must match exactly.
			output = Run(words[0].ToLowerInvariant(), words.Skip(1).ToList());
		}
		catch (TargetInvocationException e)
		{
			// Reflection wraps an exception thrown inside the invoked member, so the inner
			// exception is printed whole, type and message included, instead of the wrapper's
			// message.
			output = "ERROR: " + e.InnerException;
		}
		catch (Exception e)
		{
			// This catches every other failure too, such as a missing argument (index out of
			// range) or a number that fails to parse.
			output = "ERROR: " + e.Message;
		}
		// Commands that succeed silently return "", so they write no line to the console.
		if (!string.IsNullOrEmpty(output))
		{
			Console.WriteLine(output);
		}
		return output;
	}

	string Run(string command, List<string> args)
	{
		switch (command)
		{
			case "wait":
				// The seconds are parsed with the invariant culture, so "0.5" reads the same
				// whatever the machine's locale.
				EngineLoop.Run(float.Parse(args[0], CultureInfo.InvariantCulture));
				return "";
			case "call":
				return Call(args[0], args.Skip(1).ToList());
			case "set":
				// The remaining words are rejoined with single spaces, so a value may contain
				// spaces without quotes, but runs of spaces collapse to one.
				return Set(args[0], string.Join(" ", args.Skip(1)));
			case "show":
				ScreenBase screen = Facades<ScreenFacade>.Instance.FindScreen(args[0]);
				if (screen == null)
				{
					return "ERROR: no screen " + args[0];
				}
				Facades<ScreenFacade>.Instance.ShowPopupOverlay(screen);
				return "";
			case "debug":
				return MirevexDebugMenuManager.Press(args[0], args[1]) ? "" : "ERROR: no debug button " + args[0] + " / " + args[1];
			case "back":
				BackButtonHandler.Press();
				return "";
			case "where":
				return Where();
			case "quit":
				Quit();
				return "";
			default:
				return "ERROR: unknown command " + command;
		}
	}

	public void Quit()
	{
		if (!_pQuit)
		{
			// The flag is set before the engine quits, so a second call does nothing, for example
			// when Program calls Quit after the "quit" command has ended its loop.
			_pQuit = true;
			EngineLoop.Quit();
		}
	}

	public static string Where()
	{
		ScreenFacade facade = Facades<ScreenFacade>.Instance;
		// Each lookup tolerates a missing facade or screen, so "where" also answers before the
		// scene is built.
		ScreenBase current = facade != null ? facade._pCurrentScreen : null;
		return string.Format(CultureInfo.InvariantCulture, "where: location={0} screen={1} level={2} coins={3} gems={4} dust={5} fruit={6}",
			facade != null ? facade._pCurrentLocation : "", current != null ? current.name : "none",
			ControllerLevel._pLevelCurrent, ControllerCurrency._pCoins, ControllerCurrency._pGems, ControllerCurrency._pDusts,
			ControllerWaves._pInstance != null ? SerializedFields.Get(ControllerWaves._pInstance, "_numEnemiesForLevelCount") : 0);
	}

	string Call(string target, List<string> args)
	{
		object instance;
		Type type = Resolve(target, out instance, out string member);
		// Removing NonPublic from ANY leaves only public methods callable, and instance methods
		// are kept only when Resolve found an instance.
		MethodInfo[] candidates = type.GetMethods(ANY & ~BindingFlags.NonPublic).Where(m => m.Name == member && (instance != null || m.IsStatic)).ToArray();
		// An exact argument count wins first; otherwise optional parameters may be left out. For
		// Foo(int a, int b = 2), "call T.Foo 5" gives the values [5, 2].
		MethodInfo method = candidates.FirstOrDefault(m => m.GetParameters().Length == args.Count)
			?? candidates.FirstOrDefault(m => m.GetParameters().Count(p => !p.IsOptional) <= args.Count && m.GetParameters().Length >= args.Count);
		object result;
		if (method != null)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				values[i] = i < args.Count ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
			}
			result = method.Invoke(method.IsStatic ? null : instance, values);
			if (method.ReturnType == typeof(void))
			{
				return "";
			}
		}
		else
		{
			// With no matching method the member is read as a property or field, so "call T.X"
			// with no arguments prints a value.
			result = Read(type, instance, member);
		}
		return target + " = " + Format(result);
	}

	string Set(string target, string value)
	{
		object instance;
		Type type = Resolve(target, out instance, out string member);
		// A property is preferred; a read-only property falls through to the field lookup, which
		// throws if no field of that name exists.
		PropertyInfo property = type.GetProperty(member, ANY);
		if (property != null && property.CanWrite)
		{
			property.SetValue(property.GetSetMethod(true).IsStatic ? null : instance, Convert(value, property.PropertyType));
		}
		else
		{
			FieldInfo field = type.GetField(member, ANY) ?? throw new MissingMemberException(type.Name, member);
			field.SetValue(field.IsStatic ? null : instance, Convert(value, field.FieldType));
		}
		return "";
	}

	static object Read(Type type, object instance, string member)
	{
		PropertyInfo property = type.GetProperty(member, ANY);
		if (property != null)
		{
			return property.GetValue(property.GetGetMethod(true).IsStatic ? null : instance);
		}
		FieldInfo field = type.GetField(member, ANY) ?? throw new MissingMemberException(type.Name, member);
		return field.GetValue(field.IsStatic ? null : instance);
	}

	/// <summary>TYPE.MEMBER or TYPE[N].MEMBER: the scene's first (Nth) active object of that type, else an inactive one, else the static member.</summary>
	static Type Resolve(string target, out object instance, out string member)
	{
		// The last dot splits the target, so type names with namespaces keep their dots: "A.B.C"
		// gives type "A.B" and member "C".
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot);
		member = target.Substring(dot + 1);
		int index = 0;
		int bracket = typeName.IndexOf('[');
		if (bracket >= 0)
		{
			// "Foo[2].Bar" gives index 2 and type name "Foo".
			index = int.Parse(typeName.Substring(bracket + 1, typeName.IndexOf(']') - bracket - 1));
			typeName = typeName.Substring(0, bracket);
		}
		Type type = FindType(typeName) ?? throw new TypeLoadException("no type " + typeName);
		instance = null;
		if (typeof(Component).IsAssignableFrom(type))
		{
			List<Component> all = EngineLoop.AllObjects.SelectMany(go => go.GetComponents<Component>()).Where(c => type.IsInstanceOfType(c)).ToList();
			List<Component> active = all.Where(c => c.gameObject.activeInHierarchy).ToList();
			// Active components are used only if enough exist for the index. Example: with index
			// 1, one active and three total, the pick is all[1]; an index past every match leaves
			// the instance null, so only static members work.
			List<Component> pick = active.Count > index ? active : all;
			instance = pick.Count > index ? pick[index] : null;
		}
		else if (type.IsAbstract == false && type.GetProperty("_pInstance", ANY) != null)
		{
			// Types that are not components use their _pInstance property as the instance.
			instance = type.GetProperty("_pInstance", ANY).GetValue(null);
		}
		return type;
	}

	/// <summary>The game's own types only: the stand-ins (the store among them) are not the player's to press.</summary>
	static Type FindType(string name)
	{
		// On duplicate short names, the first type in the assembly's order wins.
		return typeof(ScreenFacade).Assembly.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(string) || type == typeof(object))
		{
			return text;
		}
		if (type.IsEnum)
		{
			// Enum names match regardless of case.
			return Enum.Parse(type, text, true);
		}
		if (type == typeof(bool))
		{
			return bool.Parse(text);
		}
		if (type == typeof(Vector3) || type == typeof(Vector2))
		{
			// "1,2,3" gives Vector3(1,2,3) and "1,2" gives z 0; a Vector2 takes the first two
			// numbers.
			float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return type == typeof(Vector3) ? new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f) : (object)new Vector2(v[0], v[1]);
		}
		// ref and out parameters convert as their element type.
		if (type.IsByRef)
		{
			return Convert(text, type.GetElementType());
		}
		return System.Convert.ChangeType(text, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
	}

	static string Format(object value)
	{
		if (value == null)
		{
			return "null";
		}
		// Numbers format with the invariant culture, so a float prints as "0.5".
		if (value is IFormattable formattable)
		{
			return formattable.ToString(null, CultureInfo.InvariantCulture);
		}
		return value.ToString();
	}

	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		string current = null;
		bool quoted = false;
		// Quote marks toggle quoting and are dropped, so say "a b" c gives [say, a b, c]; ""
		// yields an empty word, and an unclosed quote runs to the end of the line.
		foreach (char c in line.Trim())
		{
			if (c == '"')
			{
				quoted = !quoted;
				current = current ?? "";
			}
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (current != null)
				{
					words.Add(current);
				}
				current = null;
			}
			else
			{
				current = (current ?? "") + c;
			}
		}
		if (current != null)
		{
			words.Add(current);
		}
		return words;
	}
}
