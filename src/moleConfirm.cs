/*
 * When a player body enters, this area pushes it along its rotation plus a quarter turn, then has
 * sibling Box1 confirm its mole answer.
 */
using Godot;
using System;

public partial class moleConfirm : Area2D
{
	private float buttonPower = -800;
    private moleGame confirmMole;

    public override void _Ready()
    {
        confirmMole = GetParent().GetNode<moleGame>("Box1");
    }

    private void _on_body_entered(Node2D body)
	{
        if (body is CharacterBody2d player)
        {
            player.push(buttonPower, Convert.ToSingle(Rotation + (Math.PI / 2)));
            confirmMole.ConfirmMoleAnswer();
        }
    }

}
