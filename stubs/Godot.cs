// Stand-in for the Godot 4 engine, which cannot run here: only the members that src/, stubs/Scenes.cs
// and the start call. SceneTree.Frame steps the game: physics, overlaps, timers, process, deferred calls
// and scene changes, at 60 frames a second.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Godot
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);
		public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.X / f, a.Y / f);
		public static Vector2 FromAngle(float angle) => new Vector2(MathF.Cos(angle), MathF.Sin(angle));
		public override string ToString() => $"({X:0.#}, {Y:0.#})";
	}

	public static class GD
	{
		// Both ends included
		public static int RandRange(int from, int to) => Random.Shared.Next(from, to + 1);
	}

	public static class Input
	{
		// The actions held, each with the physics step in which it was pressed
		private static readonly Dictionary<string, long> held = new Dictionary<string, long>();
		internal static long step;

		public static void ActionPress(string action) => held.TryAdd(action, step);
		public static void ActionRelease(string action) => held.Remove(action);
		public static bool IsActionJustPressed(string action) => held.TryGetValue(action, out long at) && at == step;
		public static float GetAxis(string negative, string positive) => (held.ContainsKey(positive) ? 1 : 0) - (held.ContainsKey(negative) ? 1 : 0);
	}

	public partial class Node
	{
		public string Name { get; set; } = "";
		private Node parent;
		private readonly List<Node> children = new List<Node>();
		private readonly Dictionary<string, object> meta = new Dictionary<string, object>();
		internal SceneTree tree;

		/// <summary>
		/// Never calls _Ready on the child, unlike Godot, which readies a node added under one
		/// already in the tree; here only a scene loaded by SceneTree.Frame is readied.
		/// </summary>
		public void AddChild(Node child)
		{
			child.parent = this;
			children.Add(child);
		}

		public void RemoveChild(Node child)
		{
			children.Remove(child);
			child.parent = null;
		}

		public Node GetParent() => parent;
		public T GetParent<T>() where T : class => parent as T;
		public List<Node> GetChildren() => children;

		/// <summary>
		/// Only a direct child with that exact name matches, while Godot's GetNode also follows
		/// paths such as "a/b" or "..".
		/// </summary>
		public T GetNode<T>(string name) where T : class =>
			(T)(object)children.FirstOrDefault(c => c.Name == name) ?? throw new InvalidOperationException($"Node not found: \"{name}\" under \"{Name}\"");

		public SceneTree GetTree() => tree ?? parent?.GetTree();
		public void SetMeta(string name, object value) => meta[name] = value;
		public object GetMeta(string name) => meta[name];

		// Finds the method by its name without underscores and case, so both "_on_body_entered" and "set_disabled" are found
		public object Call(string method, params object[] args)
		{
			string key = method.Replace("_", "").ToLowerInvariant();
			MethodInfo found = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name.Replace("_", "").ToLowerInvariant() == key && m.GetParameters().Length == args.Length)
				?? throw new MissingMethodException(GetType().Name, method);
			return found.Invoke(this, args);
		}

		public void CallDeferred(string method, params object[] args) => GetTree().deferred.Add(() => Call(method, args));

		public virtual void _Ready() {}
		public virtual void _Process(double delta) {}
		public virtual void _PhysicsProcess(double delta) {}
	}

	public partial class CanvasItem : Node
	{
		public bool Visible { get; set; } = true;
	}

	public partial class RichTextLabel : CanvasItem
	{
		public string Text { get; set; } = "";
		public bool BbcodeEnabled { get; set; }
	}

	public partial class Node2D : CanvasItem
	{
		public Vector2 Position { get; set; }
		public float Rotation { get; set; }

		public Vector2 GlobalPosition
		{
			// Adds up the parents' positions only, unlike Godot, which also applies their rotation
			// and scale.
			get => (GetParent() is Node2D p ? p.GlobalPosition : new Vector2()) + Position;
			set => Position = value - (GetParent() is Node2D p ? p.GlobalPosition : new Vector2());
		}
	}

	public partial class RectangleShape2D
	{
		public Vector2 Size { get; set; }
	}

	public partial class CollisionShape2D : Node2D
	{
		public RectangleShape2D Shape { get; set; }
		public bool Disabled { get; set; }
	}

	public partial class Area2D : Node2D
	{
		public event Action<Node2D> BodyEntered;
		public event Action<Area2D> AreaEntered;

		internal void Entered(Node2D other)
		{
			if (other is Area2D area)
				AreaEntered?.Invoke(area);
			else
				BodyEntered?.Invoke(other);
		}
	}

	public partial class PhysicsBody2D : Node2D {}
	public partial class StaticBody2D : PhysicsBody2D {}
	public partial class RigidBody2D : PhysicsBody2D {}

	public partial class CharacterBody2D : PhysicsBody2D
	{
		public Vector2 Velocity { get; set; }
		private bool onFloor;

		public bool IsOnFloor() => onFloor;
		/// <summary>
		/// Always straight down at 980, unlike Godot, which takes the project's gravity setting and
		/// any Area2D that overrides it.
		/// </summary>
		public Vector2 GetGravity() => new Vector2(0, 980);

		// Moves by Velocity for one step and stands on the top of a StaticBody2D reached from above
		public void MoveAndSlide()
		{
			// Unlike Godot, the step is fixed at 1/60 second, only the tops of StaticBody2D nodes
			// stop the body, and walls and ceilings are passed through rather than slid along.
			SceneTree.Box(this, out Vector2 before, out Vector2 half);
			Position += Velocity / 60f;
			SceneTree.Box(this, out Vector2 now, out _);
			onFloor = false;
			foreach (StaticBody2D floor in GetTree().Nodes().OfType<StaticBody2D>())
			{
				if (!SceneTree.Box(floor, out Vector2 centre, out Vector2 floorHalf))
					continue;
				float top = centre.Y - floorHalf.Y;
				if (Velocity.Y >= 0 && Math.Abs(now.X - centre.X) < half.X + floorHalf.X
					&& before.Y + half.Y <= top + 1 && now.Y + half.Y >= top)
				{
					Position -= new Vector2(0, now.Y + half.Y - top);
					Velocity = new Vector2(Velocity.X, 0);
					onFloor = true;
				}
			}
		}
	}

	public partial class Timer : Node
	{
		public double WaitTime { get; set; } = 1;
		public event Action Timeout;
		private double left;
		private bool running;

		public void Start(double time = -1)
		{
			if (time > 0)
				WaitTime = time;
			left = WaitTime;
			running = true;
		}

		public void Stop() => running = false;

		// Starts over after it times out
		internal void Tick(double delta)
		{
			if (running && (left -= delta) <= 0)
			{
				left = WaitTime;
				Timeout?.Invoke();
			}
		}
	}

	public partial class SceneTree
	{
		private const double Delta = 1.0 / 60;
		public Node Root { get; } = new Node { Name = "root" };
		public Node CurrentScene { get; private set; }
		private string pending;
		internal readonly List<Action> deferred = new List<Action>();
		private HashSet<(Area2D, Node2D)> overlaps = new HashSet<(Area2D, Node2D)>();

		public SceneTree()
		{
			Root.tree = this;
		}

		// As in Godot 4, the current scene leaves the tree at once; the new one comes at the end of the frame
		public void ChangeSceneToFile(string path)
		{
			pending = path;
			if (CurrentScene != null)
				Root.RemoveChild(CurrentScene);
			CurrentScene = null;
		}

		internal IEnumerable<Node> Nodes(Node from = null)
		{
			from ??= Root;
			yield return from;
			foreach (Node child in from.GetChildren().ToList())
				foreach (Node node in Nodes(child))
					yield return node;
		}

		// The rectangle of the node's enabled CollisionShape2D, around that shape's global position
		internal static bool Box(Node node, out Vector2 centre, out Vector2 half)
		{
			CollisionShape2D shape = node.GetChildren().OfType<CollisionShape2D>().FirstOrDefault(s => !s.Disabled);
			centre = shape?.GlobalPosition ?? new Vector2();
			half = (shape?.Shape.Size ?? new Vector2()) / 2;
			return shape != null;
		}

		// One physics and one process step
		public void Frame()
		{
			// The nodes of this frame that are still in the tree
			IEnumerable<Node> nodes = Nodes().ToList().Where(node => node.GetTree() == this);
			foreach (Node node in nodes)
				node._PhysicsProcess(Delta);

			// Overlaps: each area against every other area and body, raised once when it begins
			HashSet<(Area2D, Node2D)> now = new HashSet<(Area2D, Node2D)>();
			// Rotation and collision layers are ignored, unlike Godot, whose areas test their
			// rotated shapes against their masks.
			foreach (Area2D area in nodes.OfType<Area2D>())
				foreach (Node2D other in nodes.OfType<Node2D>().Where(n => n != area && (n is Area2D || n is PhysicsBody2D)))
					if (Box(area, out Vector2 a, out Vector2 ah) && Box(other, out Vector2 b, out Vector2 bh)
						&& Math.Abs(a.X - b.X) < ah.X + bh.X && Math.Abs(a.Y - b.Y) < ah.Y + bh.Y)
					{
						now.Add((area, other));
						if (!overlaps.Contains((area, other)))
							area.Entered(other);
					}
			overlaps = now;

			foreach (Timer timer in nodes.OfType<Timer>())
				timer.Tick(Delta);
			foreach (Node node in nodes)
				node._Process(Delta);
			Flush();
			Input.step++;

			if (pending != null)
			{
				Node scene = Scenes.Load(pending);
				pending = null;
				CurrentScene = scene;
				Root.AddChild(scene);
				Ready(scene);
				Flush();
			}
		}

		private void Flush()
		{
			List<Action> calls = deferred.ToList();
			deferred.Clear();
			calls.ForEach(call => call());
		}

		// Children first, in order, before their parent, as in Godot
		private static void Ready(Node node)
		{
			foreach (Node child in node.GetChildren().ToList())
				Ready(child);
			node._Ready();
		}
	}
}
