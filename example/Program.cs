// The start: does the Godot host's part. Loads the main scene at the question given, then reads lines
// of input, runs the frames they ask for and prints what the screen shows.
using System;
using Godot;

public static class Program
{
	// Sets the question and loads the main scene; its Quiz moves on to that question's scene
	public static SceneTree Start(int question)
	{
		Quiz.quizIndex = question;
		SceneTree tree = new SceneTree();
		tree.ChangeSceneToFile("res://Scenes/start.tscn");
		tree.Frame();
		tree.Frame();
		return tree;
	}

	public static void Main(string[] args)
	{
		SceneTree tree = Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		Show(tree.CurrentScene, 0);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string action = words.Length == 0 ? null : words[0] switch
			{
				"left" => "ui_left",
				"right" => "ui_right",
				"jump" => "ui_accept",
				"wait" => "",
				_ => null
			};
			int frames = 1;
			if (action == null || words.Length > 2 || (words.Length == 2 && !int.TryParse(words[1], out frames)))
			{
				Console.WriteLine("left N | right N | jump | wait N");
				continue;
			}
			if (action != "")
				Input.ActionPress(action);
			for (int i = 0; i < frames; i++)
			{
				tree.Frame();
			}
			if (action != "")
				Input.ActionRelease(action);
			Show(tree.CurrentScene, 0);
		}
	}

	// The scene's name and question, then each node indented by its depth
	private static void Show(Node node, int depth)
	{
		string shown = node switch
		{
			RichTextLabel label => ": " + label.Text.Split('\n')[0],
			Node2D node2D => " " + node2D.Position,
			_ => ""
		};
		if (depth == 0)
			Console.WriteLine($"== {node.Name}, question {Quiz.quizIndex}");
		else
			Console.WriteLine(new string(' ', 2 * depth) + node.Name + shown + (node is CanvasItem { Visible: false } ? " (hidden)" : ""));
		foreach (Node child in node.GetChildren())
		{
			Show(child, depth + 1);
		}
	}
}
