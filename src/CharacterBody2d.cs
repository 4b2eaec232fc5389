using Godot;

public partial class CharacterBody2d : CharacterBody2D
{
	public const float Speed = 300.0f;
	public const float JumpVelocity = -400.0f;

	public override void _PhysicsProcess(double delta)
	{
		Vector2 velocity = Velocity;

		// Add the gravity.
		if (!IsOnFloor())
		{
			velocity += GetGravity() * (float)delta;
		}

		// Handle Jump.
		if (Input.IsActionJustPressed("ui_accept") && IsOnFloor())
		{
			velocity.Y = JumpVelocity;
		}

		// Walk left and right
		velocity.X = Input.GetAxis("ui_left", "ui_right") * Speed;

		Velocity = velocity;
		MoveAndSlide();
	}

	// Called by the buttons: launches the player along the angle, so an unrotated button bounces it straight up
	public void push(float power, float angle)
	{
		Velocity = Vector2.FromAngle(angle) * power;
	}
}
