// The host: plays Unity's part for the scripts in src/. It builds in code the scene that the Unity project
// holds, with a plain avatar in place of the user's imported VRM model, wakes it, then reads typed lines and
// turns them into mouse, keyboard, controller and tracking input, running a frame of 1/60 s after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Leap.Unity;
using RootMotion.FinalIK;
using UniHumanoid;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valve.VR;
using Valve.VR.InteractionSystem;
using VRM;

public static class Host
{
	/// <summary>
	/// Each frame advances 1/60 s, so a "frames 30" command moves the scene on by half a second.
	/// </summary>
	const float FrameTime = 1f / 60f;

	/// <summary>
	/// Each entry is "name parent x y z", a local offset from the parent. Stacked up, Hips sits at
	/// y 1 under Avatar, and each 0.1 step from Spine to Head puts Head at 1.5.
	/// </summary>
	static readonly string[] Body =
	{
		"Hips Avatar 0 1 0", "Spine Hips 0 .1 0", "Chest Spine 0 .1 0", "UpperChest Chest 0 .1 0", "Neck UpperChest 0 .1 0",
		"Head Neck 0 .1 0", "LeftEye Head -.03 .05 .08", "RightEye Head .03 .05 .08", "Jaw Head 0 -.03 .05",
	};
	/// <summary>Each side's bones; x is mirrored for the left side, which lies toward -x.</summary>
	static readonly string[] Side =
	{
		"UpperLeg Hips .1 -.05 0", "LowerLeg UpperLeg 0 -.45 0", "Foot LowerLeg 0 -.45 0", "Toes Foot 0 -.05 .1",
		"Shoulder UpperChest .05 .1 0", "UpperArm Shoulder .1 0 0", "LowerArm UpperArm .25 0 0", "Hand LowerArm .25 0 0",
	};
	/// <summary>
	/// Finger f's proximal bone gets z .04 - .02f. That puts Thumb at .04, Middle at 0 and Little
	/// at -.04 across the hand.
	/// </summary>
	static readonly string[] Fingers = { "Thumb", "Index", "Middle", "Ring", "Little" };

	/// <summary>
	/// These fields are shared between Build, the Clicks lambdas and Execute, and Build assigns
	/// them. Start must therefore run before any command.
	/// </summary>
	static Transform scene;
	static Animator avatar;
	static MotionManager recorder;
	static SizeManager sizeManager;
	static VRActivation vr;
	static Hand hand;
	static SteamVR_Action_Boolean teleportButton;

	/// <summary>
	/// These are the names the "click" command accepts. An unknown name throws
	/// KeyNotFoundException, which Execute catches and prints. Each lambda reads the static fields
	/// only when invoked, so it acts on the objects of the latest Start.
	/// </summary>
	static readonly Dictionary<string, Action> Clicks = new Dictionary<string, Action>
	{
		["Record"] = () => recorder.StartRecording(),
		["StopRecording"] = () => recorder.StopRecording(),
		["Play"] = () => recorder.StartPlayback(),
		["StopPlayback"] = () => recorder.StopPlayback(),
		["Save"] = () => recorder.SaveMotion(),
		["Load"] = () => recorder.LoadMotion(),
		["ResetHeight"] = () => sizeManager.ResetHeight(),
		["ResetLength"] = () => sizeManager.ResetLength(),
		["VROff"] = () => vr.TurnOffVR(),
		["VROn"] = () => vr.TurnOnVR(),
	};

	public static void Main(string[] args)
	{
		// "--leap" may stand anywhere among the arguments.
		Start(args.Contains("--leap"));
		Run();
	}

	/// <summary>
	/// Builds the scene anew (with Leap hands in place of the SteamVR ones when leap is set), wakes it and
	/// runs its first frame, so that every Start has run.
	/// </summary>
	public static void Start(bool leap)
	{
		StandIn.Clear();
		// trackedJoints is static and outlives the scene, so joint rotations set by "skeleton"
		// commands before a repeated Start are dropped here.
		SteamVR_Behaviour_Skeleton.trackedJoints.Clear();
		LoadAvatar.isExternalScene = false;
		Application.targetFrameRate = -1;
		EVRInitError error = EVRInitError.None;
		// The returned error is not checked afterwards.
		OpenVR.Init(ref error, EVRApplicationType.VRApplication_Scene);
		GameObject root = new GameObject("Scene");
		// The root stays inactive while Build adds components, so none of them wakes before its
		// references, including LoadAvatar.avatarIk, are assigned. Activating it wakes them
		// together.
		root.SetActive(false);
		scene = root.transform;
		Build(leap);
		root.SetActive(true);
		// These listeners can only be added here, because recorder exists only once Build has run.
		recorder.onPlayStopEvent.AddListener(() => Console.WriteLine("playback stopped"));
		recorder.onLoadMotionEvent.AddListener(() => Console.WriteLine("motion loaded"));
		StandIn.RunFrame(FrameTime);
	}

	/// <summary>Reads commands from standard input until it ends.</summary>
	public static void Run()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Most commands return 1, so each line advances one frame. A blank line also runs a
			// frame, while "frames 0" or a negative count runs none.
			int frames = Execute(line);
			for (int i = 0; i < frames; i++)
			{
				StandIn.RunFrame(FrameTime);
			}
		}
	}

	static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject o = new GameObject(name);
		// A null parent means the scene root. Passing false makes x, y and z a local offset.
		o.transform.SetParent(parent ?? scene, false);
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	static void Build(bool leap)
	{
		GameObject player = Make("Player", null);
		GameObject body = Make("Avatar", player.transform);
		// GetBoneTransform finds bones by descendant name, so the names BuildSkeleton gives are
		// what Bone() resolves.
		avatar = body.AddComponent<Animator>();
		VRIK ik = body.AddComponent<VRIK>();
		ik.references.root = body.transform;
		LoadAvatar.avatarIk = ik;
		BuildSkeleton(body.transform);
		// LeftHand lies at x -.25 from LeftLowerArm, so x -.12 puts this object about midway along
		// the forearm.
		Make("ForearmTwist", Bone(HumanBodyBones.LeftLowerArm), -.12f).AddComponent<TwistRelaxer>();
		GameObject hair = Make("Hair", Bone(HumanBodyBones.Head), 0f, .1f, -.1f);
		hair.AddComponent<AdditionalBone>();
		hair.AddComponent<DynamicBone>();
		hair.AddComponent<VRMSpringBone>();
		// With three blend shapes, "shape" accepts indices 0 to 2. Any other index throws inside
		// Execute and is reported.
		Make("Face", body.transform).AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { blendShapeCount = 3 };

		Transform rig = Make("CameraRig", null).transform;
		GameObject headset = Make("Headset", rig, 0f, 1.6f);
		headset.AddComponent<Camera>();
		headset.AddComponent<SteamVR_TrackedObject>().enabled = false;
		Transform left = Make("LeftController", rig, -.2f, 1f, .3f).transform;
		Transform right = Make("RightController", rig, .2f, 1f, .3f).transform;
		// The pinch, grab and release commands all act on this one Hand under the right
		// controller.
		hand = Make("Hand", right).AddComponent<Hand>();

		// The prefab asset lies outside the scene.
		GameObject prefab = new GameObject("PlayButtonVisual");
		Make("Icon", prefab.transform);
		Make("AvatarLoader", null).AddComponent<LoadAvatar>().playButtonPrefab = prefab;
		Make("Config", null).AddComponent<ConfigSaver>();
		GameObject ui = Make("UI", null);
		GameObject window = Make("ErrorWindow", ui.transform);
		// The window stays hidden until DisplayErrorWindow activates it.
		window.SetActive(false);
		ErrorWindow errors = ui.AddComponent<ErrorWindow>();
		errors.window = window;
		errors.message = window.AddComponent<Text>();
		Make("Shortcuts", null).AddComponent<ShortcutManager>();
		recorder = Make("Recorder", null).AddComponent<MotionManager>();

		TeleportManager teleports = Make("TeleportManager", null).AddComponent<TeleportManager>();
		// The same action object is kept in teleportButton, so "teleport" commands reach the
		// TeleportManager.
		teleports.teleportButton = teleportButton = new SteamVR_Action_Boolean();
		teleports.leftController = left;
		teleports.rightController = right;
		GameObject pointer = Make("Teleport", teleports.transform);
		pointer.SetActive(false);
		Teleport teleport = teleports.teleport = pointer.AddComponent<Teleport>();
		teleport.parentContainer = rig;
		teleport.line = Make("Pointer", pointer.transform).AddComponent<LineRenderer>();
		teleport.teleportRing = Make("TeleportRing", pointer.transform).transform;

		sizeManager = player.AddComponent<SizeManager>();
		sizeManager.scaledArea = Make("Stage", null).transform;
		// The height slider stands at x .5 and the length slider at x -.5.
		GameObject height = Make("HeightSlider", null, .5f, 0f, .5f);
		height.AddComponent<LinearMapping>();
		height.AddComponent<SizeSlider>().manager = sizeManager;
		sizeManager.heightSlider = height.transform;
		sizeManager.lengthSlider = Make("LengthSlider", null, -.5f, 0f, .5f).transform;
		sizeManager.lengthSlider.gameObject.AddComponent<LinearMapping>();

		PlayButton play = Make("PlayMotion", null, 0f, 1.2f, .5f).AddComponent<PlayButton>();
		play.onTrigger = new PlayButton.PlayButtonEvent();
		play.onTrigger.AddListener(recorder.StartPlayback);
		play.shortcutName = "p";

		vr = Make("VR", null).AddComponent<VRActivation>();
		vr.headset = headset;
		GameObject poses = Make("HandPose", null);
		poses.AddComponent<HandPoseManager>();
		poses.AddComponent<GestureEdit>();
		GameObject gizmo = Make("Gizmo", null);
		RotateGizmo rotate = gizmo.AddComponent<RotateGizmo>();
		// Under HumanTrait.MuscleFromBone, dof 2 of LeftIndexProximal (bone 27) gives finger
		// (27-24)/3 = 1, joint 0, muscle 55 + 4 = 59. That is index 4 in GestureEdit's array.
		rotate.bodyBone = HumanBodyBones.LeftIndexProximal;
		rotate.dof = 2;
		Make("Slider", gizmo.transform).AddComponent<Slider>();
		Make("MouseTarget", null).AddComponent<MouseFollow>().mouseCamera = headset.GetComponent<Camera>();
		TransferTransform menu = Make("Menu", null).AddComponent<TransferTransform>();
		menu.source = left;
		// The menu follows the left controller, 0.1 above it and 0.1 ahead, tilted 30 degrees
		// about x.
		menu.position = new Vector3(0f, .1f, .1f);
		menu.rotation = Quaternion.Euler(30f, 0f, 0f);

		if (leap)
		{
			foreach (Chirality side in new[] { Chirality.Left, Chirality.Right })
			{
				// The enum name yields "LeftLeapHand" or "RightLeapHand", the names the "leap"
				// command looks up. The hands sit 0.1 to either side, 0.2 below and 0.3 ahead of
				// the headset.
				GameObject leapHand = Make(side + "LeapHand", headset.transform, side == Chirality.Left ? -.1f : .1f, -.2f, .3f);
				SkeletalHand skeletal = leapHand.AddComponent<SkeletalHand>();
				skeletal.Handedness = side;
				skeletal.palm = Make("Palm", leapHand.transform).transform;
				leapHand.AddComponent<RigHandManager>();
			}
		}
		else
		{
			GameObject leftSkeleton = Make("LeftSkeleton", left);
			SteamVR_Behaviour_Skeleton skeleton = leftSkeleton.AddComponent<SteamVR_Behaviour_Skeleton>();
			skeleton.inputSource = SteamVR_Input_Sources.LeftHand;
			SkeletalHandCopy copy = leftSkeleton.AddComponent<SkeletalHandCopy>();
			copy.handSkeleton = skeleton;
			copy.tposeClip = new HumanPoseClip();
			copy.thumbRotation = copy.indexRotation = copy.middleRotation = copy.ringRotation = copy.littleRotation = Quaternion.identity;
			Make("RightSkeleton", right).AddComponent<SteamVR_Behavior_SkeletonMecanim>().inputSource = SteamVR_Input_Sources.RightHand;
		}
	}

	static void BuildSkeleton(Transform root)
	{
		// Seeding Avatar lets Hips, the first entry, find its parent.
		Dictionary<string, Transform> bones = new Dictionary<string, Transform> { ["Avatar"] = root };
		void Add(string entry, string side = "", float sign = 1f)
		{
			string[] p = entry.Split(' ');
			// A parent that already exists unprefixed (Hips, UpperChest) is used as is; otherwise
			// the side is prefixed. For example, Left "LowerLeg UpperLeg" hangs under
			// LeftUpperLeg.
			string parent = bones.ContainsKey(p[1]) ? p[1] : side + p[1];
			// On the left, sign -1 mirrors x. For example, LeftUpperArm lies at x -.1 from
			// LeftShoulder.
			bones[side + p[0]] = Make(side + p[0], bones[parent], sign * F(p[2]), F(p[3]), F(p[4])).transform;
		}
		// Body runs first, so Hips and UpperChest exist before the side entries that hang from
		// them.
		Array.ForEach(Body, e => Add(e));
		foreach (string side in new[] { "Left", "Right" })
		{
			float sign = side == "Left" ? -1f : 1f;
			Array.ForEach(Side, e => Add(e, side, sign));
			for (int f = 0; f < Fingers.Length; f++)
			{
				Add($"{Fingers[f]}Proximal Hand .08 0 {.04f - .02f * f}", side, sign);
				Add($"{Fingers[f]}Intermediate {Fingers[f]}Proximal .03 0 0", side, sign);
				Add($"{Fingers[f]}Distal {Fingers[f]}Intermediate .02 0 0", side, sign);
			}
		}
	}

	/// <summary>
	/// Parsing with the invariant culture means "." is the decimal mark whatever the machine's
	/// locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static Quaternion Euler(string[] a, int from) => Quaternion.Euler(F(a[from]), F(a[from + 1]), F(a[from + 2]));

	static Transform Bone(HumanBodyBones bone) => avatar.GetBoneTransform(bone);

	/// <summary>
	/// An unknown name throws, and Execute catches and prints the message.
	/// </summary>
	static GameObject Find(string name) => StandIn.Find(name) ?? throw new ArgumentException("no object " + name);

	static SteamVR_Input_Sources Source(string side) => side == "left" ? SteamVR_Input_Sources.LeftHand : side == "right" ? SteamVR_Input_Sources.RightHand : throw new ArgumentException("no side " + side);

	/// <summary>Carries out one command; returns how many frames to run after it.</summary>
	public static int Execute(string line)
	{
		// Dropping empty entries means repeated spaces do not shift the arguments. A blank line
		// gives an empty array, so FirstOrDefault is null.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a.FirstOrDefault())
			{
				case null:
					break;
				case "frames":
					// This returns before the default 1, so the count replaces the usual single
					// frame.
					return int.Parse(a[1]);
				case "bone":
					Bone(Enum.Parse<HumanBodyBones>(a[1])).localRotation = Euler(a, 2);
					break;
				case "shape":
					Find("Face").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(int.Parse(a[1]), F(a[2]));
					break;
				case "click":
					Clicks[a[1]]();
					break;
				case "toggle":
					// For example, "ReplayHead" becomes property "replayHead". Any value other
					// than "on" sets false.
					PropertyInfo replay = a[1].StartsWith("Replay") ? typeof(MotionManager).GetProperty("r" + a[1].Substring(1)) : null;
					(replay ?? throw new ArgumentException("no toggle " + a[1])).SetValue(recorder, a[2] == "on");
					break;
				case "key":
					Input.PressKey(a[1]);
					break;
				case "pinch":
					hand.hoveringObject = Find(a[1]);
					// Hand.Update resets grabStarting to None after sending HandHoverUpdate, so a
					// pinch lasts exactly one frame.
					hand.grabStarting = GrabTypes.Pinch;
					break;
				case "controller":
					// Any side word other than "left" picks the right controller.
					Transform controller = Find(a[1] == "left" ? "LeftController" : "RightController").transform;
					controller.localPosition = new Vector3(F(a[2]), F(a[3]), F(a[4]));
					// Only pitch and yaw are read; roll is always 0.
					controller.localRotation = Quaternion.Euler(F(a[5]), F(a[6]), 0f);
					break;
				case "teleport":
					// SetState stamps the next frame number, so GetStateDown or GetStateUp is true
					// only in the frame run after this line. Any word other than "down" counts as
					// a release.
					teleportButton.SetState(Source(a[1]), a[2] == "down");
					break;
				case "grab":
					// Grab always attaches HeightSlider. Hand.Update then sends it
					// HandAttachedUpdate every frame until "release".
					hand.attachedObject = Find("HeightSlider");
					hand.attachedObject.GetComponent<LinearMapping>().value = F(a[1]);
					break;
				case "release":
					// DetachObject clears attachedObject before sending OnDetachedFromHand.
					hand.DetachObject();
					break;
				case "skeleton":
					SteamVR_Input_Sources source = Source(a[1]);
					if (!SteamVR_Behaviour_Skeleton.trackedJoints.ContainsKey(source))
					{
						// The first joint set for a hand fills all 31 joints with identity, so the
						// skeleton's Update can copy a complete array.
						SteamVR_Behaviour_Skeleton.trackedJoints[source] = Enumerable.Repeat(Quaternion.identity, Enum.GetValues<SteamVR_Skeleton_JointIndexEnum>().Length).ToArray();
					}
					SteamVR_Behaviour_Skeleton.trackedJoints[source][(int)Enum.Parse<SteamVR_Skeleton_JointIndexEnum>(a[2])] = Euler(a, 3);
					break;
				case "leap":
					SkeletalHand leapHand = Find(a[1] == "left" ? "LeftLeapHand" : "RightLeapHand").GetComponent<SkeletalHand>();
					leapHand.hand ??= new Leap.Hand();
					// The index is finger * 4 + bone, so "leap left 1 2 ..." writes rotation 6.
					// Values outside 0 to 19 throw and are reported.
					leapHand.hand.boneRotations[int.Parse(a[2]) * 4 + int.Parse(a[3])] = Euler(a, 4);
					break;
				case "mouse":
					Mouse(a);
					break;
				case "show":
					Show(Find(a[1]));
					break;
				default:
					Console.WriteLine("unknown command: " + a[0]);
					break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			Console.WriteLine($"cannot do '{line}': {e.Message}");
		}
		return 1;
	}

	static void Mouse(string[] a)
	{
		Vector2 position = new Vector2(F(a[1]), F(a[2]));
		Input.mousePosition = new Vector3(position.x, position.y, 0f);
		if (a.Length > 3)
		{
			// The button state is set on its own, so "down" and "up" each need their own command.
			Input.mouseButtons[0] = a[3] == "down";
		}
		if (a.Length > 4)
		{
			// The pointer-down event goes straight to the named object's handler, whatever the
			// button state.
			IPointerDownHandler target = Find(a[4]).GetComponent<IPointerDownHandler>() ?? throw new ArgumentException(a[4] + " takes no pointer");
			target.OnPointerDown(new PointerEventData { button = PointerEventData.InputButton.Left, position = position });
		}
	}

	/// <summary>Prints the object's pose and active state and its components' public values.</summary>
	static void Show(GameObject o)
	{
		Transform t = o.transform;
		// Position and rotation are world values, while scale is local.
		Console.WriteLine($"{o.name}: position {Format(t.position)} rotation {Format(t.rotation)} scale {Format(t.localScale)} active {o.activeInHierarchy} layer {o.layer}");
		foreach (Component c in o.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			const BindingFlags members = BindingFlags.Public | BindingFlags.Instance;
			IEnumerable<string> values = c.GetType().GetFields(members).Where(f => Printable(f.FieldType)).Select(f => f.Name + "=" + Format(f.GetValue(c)))
				.Concat(c.GetType().GetProperties(members).Where(p => Printable(p.PropertyType) && p.GetIndexParameters().Length == 0 && p.Name != "name")
				.Select(p => p.Name + "=" + Format(p.GetValue(c))));
			Console.WriteLine($"  {c.GetType().Name}: {string.Join(" ", values)}");
		}
	}

	static bool Printable(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3)
		|| type == typeof(Quaternion) || type == typeof(float[]) || type == typeof(Vector3[]);

	static string Format(object value)
	{
		switch (value)
		{
			case float f:
				// Adding 0.0 turns a rounded -0 into 0. With "0.###", 1.23456 prints "1.235" and 2
				// prints "2".
				return (Math.Round(f, 3) + 0.0).ToString("0.###", CultureInfo.InvariantCulture);
			case Vector2 v:
				return $"({Format(v.x)}, {Format(v.y)})";
			case Vector3 v:
				return $"({Format(v.x)}, {Format(v.y)}, {Format(v.z)})";
			case Quaternion q:
				// Rotations print as Euler angles in degrees.
				return Format(q.eulerAngles);
			case Array array:
				// Each element goes through Format, so float arrays round like single floats.
				return "[" + string.Join(", ", array.Cast<object>().Select(Format)) + "]";
			default:
				return value?.ToString() ?? "null";
		}
	}
}
