using Godot;
using System;

public partial class Leverbutton : Area2D
{
	private float buttonPower = -800;
	// The suffixes the player cycles through; Quiz compares the chosen one with the question's
	public static string[] typeCycle = {"Thousand", "Million", "Billion"};
	public static int currentIndex;
	private RichTextLabel label;

	public override void _Ready()
	{
		label = GetParent().GetNode<Quiz>("board").GetNode<RichTextLabel>("value");
		label.Text = typeCycle[currentIndex];
	}

	private void _on_body_entered(Node2D body)
	{
		if (body is CharacterBody2d player)
		{
			player.push(buttonPower, Convert.ToSingle(Rotation + (Math.PI / 2)));
			// Step to the next suffix, back to the first after the last
			currentIndex = (currentIndex + 1) % typeCycle.Length;
			label.Text = typeCycle[currentIndex];
		}
	}
}
