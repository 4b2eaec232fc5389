// Stand-in for the scene files res://Scenes/*.tscn, which are not part of this code: each builder makes
// only the nodes that the scripts look up, at placeholder positions and sizes, and connects their signals.
using System.IO;
using Godot;

public static class Scenes
{
	public static Node Load(string path)
	{
		string name = Path.GetFileNameWithoutExtension(path);
		Node2D scene = new Node2D { Name = name };
		Quiz board = Add(scene, new Quiz(), "board");
		Add(board, new RichTextLabel(), "question");
		Add(board, new RichTextLabel(), "value");
		Add(board, new RichTextLabel(), "answer");
		// The floor's top is at y 380; the player stands on it, the buttons lie on it
		Add(scene, new StaticBody2D(), "floor", 0, 400, 3000, 40);
		Add(scene, new CharacterBody2d(), "player", 100, 364, 32, 32);

		switch (name)
		{
			case "Lever":
				Add(Add(scene, new RigidBody2D(), "Box_slider", 500, 300), new Area2D(), "Collision_detection", 0, 0, 40, 40);
				Connect(Add(scene, new Leverbutton(), "Leverbutton", -100, 370, 40, 20));
				break;

			case "Rythm":
				// The ball sweeps the letters from start to end above the floor
				string[] row = {"start", "A", "B", "C", "D", "end"};
				for (int i = 0; i < row.Length; i++)
				{
					Add(scene, new Area2D(), row[i], 100 + 100 * i, 100, 40, 40);
				}
				RythmBall ball = Add(scene, new RythmBall(), "RythmBall", 100, 100);
				Add(ball, new Area2D(), "Area2D", 0, 0, 20, 20).AreaEntered += area => ball.Call("_on_area_entered", area);
				RythmConfirm confirm = Add(scene, new RythmConfirm(), "RythmConfirm", 400, 370);
				Connect(Add(confirm, new Area2D(), "Area2D", 0, 0, 40, 20), confirm);
				break;

			case "whackAMole":
				for (int i = 1; i <= 2; i++)
				{
					Area2D mole = Add(Add(scene, new moleGame(), "Box" + i, 100 + 200 * i, 364), new Area2D(), "HackerMole", 0, 0, 40, 32);
					Add(mole, new Timer(), "jumpTime").SetMeta("jumpTimes", new float[] {0.5f, 1f, 1.5f, 2f});
					Add(mole, new Timer(), "appearTime");
				}
				Connect(Add(scene, new moleConfirm(), "moleConfirm", 700, 370, 40, 20));
				Connect(Add(scene, new Leverbutton(), "Leverbutton", -100, 370, 40, 20));
				break;
		}
		return scene;
	}

	// Adds the node under parent, with a rectangle CollisionShape2D when a size is given
	private static T Add<T>(Node parent, T node, string name, float x = 0, float y = 0, float width = 0, float height = 0) where T : Node
	{
		node.Name = name;
		if (node is Node2D node2D)
			node2D.Position = new Vector2(x, y);
		if (width > 0)
			node.AddChild(new CollisionShape2D { Name = "CollisionShape2D", Shape = new RectangleShape2D { Size = new Vector2(width, height) } });
		parent.AddChild(node);
		return node;
	}

	// Connects the area's body_entered to the script's _on_body_entered, the area's own by default
	private static void Connect(Area2D area, Node script = null)
	{
		area.BodyEntered += body => (script ?? area).Call("_on_body_entered", body);
	}
}
