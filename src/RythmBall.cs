using Godot;

public partial class RythmBall : Node2D
{
	// Variables that dictate the balls speed 
	private Vector2 moveVector;
	private int moveSpeed;
	private Vector2 startPos;

	// The variable that stores the answer
	public static string selectedValue;
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		// Movement is in pixels per physics tick, not scaled by delta, so speed follows the
		// physics tick rate.
		moveSpeed = 8;
		moveVector.X = moveSpeed;
		moveVector.Y = 0;
		startPos = GetParent().GetNode<Area2D>("start").GlobalPosition;
	}

	// This method is used for movement
	public override void _PhysicsProcess(double delta)
	{
		moveVector.X = moveSpeed;
		GlobalPosition += moveVector;
	}

	// This method checks collisions
	private void _on_area_entered(Node2D body)
	{
		Area2D coll = body as Area2D;
		if (coll != null)
		{
			string name = coll.Name;
			// Wraps the ball back to the left edge so it sweeps the answer areas in a loop.
			if (name == "end") // When colliding with the end, return to the start position (left side)
			{
				GlobalPosition = startPos;
			}
			else if (name != "start"){
				// if colliding with anything else, store the selected value for whatever the player is trying to answer
				selectedValue = name;
			}
		}
	}
}
