/*
 * Records an avatar's pose at a fixed sampling rate into a list of frames. It plays that list back
 * by interpolating between neighbouring frames, and writes it to or reads it from a binary file.
 * Start caches the animator, root, physics bones, extra tracked transforms and skinned mesh
 * renderers from LoadAvatar.avatarIk, and every later method depends on those caches. LateUpdate
 * does the per-frame work for whichever of recording or playback is active, and it checks
 * recording first. Each frame stores bone transforms by position: humanoid bones in bonesToRecord
 * order, then additionalTransforms, and the capture, apply and file code all share that index
 * layout.
 */
using UnityEngine;
using System.Collections.Generic;
using VRM;
using System;
using System.IO;
using UnityEngine.Events;
using System.Linq;
using RootMotion.FinalIK;

public class MotionManager : MonoBehaviour
{
    /// <summary>
    /// Frames in capture order, or as read by LoadMotion; playback advances and interpolates by
    /// comparing their time values, so times are expected to increase from one entry to the next.
    /// </summary>
    private List<MotionFrame> savedMotion;
    private bool recording;
    private bool playback;
    /// <summary>
    /// Time.time when the current recording or playback began; LateUpdate measures elapsed time
    /// from it.
    /// </summary>
    private float startTime;
    /// <summary>
    /// During recording, the last sampled frame number, -1 before the first sample; during
    /// playback, the index of the frame being interpolated from, whose successor is the target.
    /// </summary>
    private int currentFrame;

    private Transform avatarRoot;

    private Animator animator;
    private Transform rootTransform;
    private DynamicBone[] dynamicBones;
    private VRMSpringBone[] springBones;
    /// <summary>
    /// Transforms carrying TwistRelaxer or AdditionalBone; their data follows the humanoid bones in
    /// each frame's boneData, so their count and order must match between recording, playback and
    /// any loaded file.
    /// </summary>
    private Transform[] additionalTransforms;
    /// <summary>
    /// Skinned mesh renderers keyed by the path GeneralUtil.GetObjectPath returns below avatarRoot;
    /// two renderers with the same path keep only the later one.
    /// </summary>
    private Dictionary<string, SkinnedMeshRenderer> renderers;

    /// <summary>
    /// Playback switches, all set true in Start; LateUpdate applies body, eyes, hands and blend
    /// shapes only when the matching switch is on.
    /// </summary>
    public bool replayMotion {get; set;}
    public bool replayEyes {get; set;}
    public bool replayHands {get; set;}
    public bool replayExpressions {get; set;}
    public bool playing
    {
        get
        {
            return playback;
        }
    }

    /// <summary>
    /// Sampling interval in seconds for recording; at the default 1/60, a sample taken 0.51 s after
    /// StartRecording is frame 30 with stored time 0.5.
    /// </summary>
    public float frameDelay = 1f/60f;

    public UnityEvent onPlayStopEvent;
    public UnityEvent onLoadMotionEvent;

    /// <summary>
    /// 54 bones in a fixed order; a bone's index here is its slot in every frame's boneData, so
    /// reordering or editing this list misaligns files saved before the change.
    /// </summary>
    public static HumanBodyBones[] bonesToRecord = {
        // spine and head
        HumanBodyBones.Hips,
        HumanBodyBones.Spine,
        HumanBodyBones.Chest,
        HumanBodyBones.UpperChest,
        HumanBodyBones.Neck,
        HumanBodyBones.Head,
        // legs
        HumanBodyBones.LeftUpperLeg,
        HumanBodyBones.LeftLowerLeg,
        HumanBodyBones.LeftFoot,
        HumanBodyBones.LeftToes,
        HumanBodyBones.RightUpperLeg,
        HumanBodyBones.RightLowerLeg,
        HumanBodyBones.RightFoot,
        HumanBodyBones.RightToes,
        // left arm
        HumanBodyBones.LeftShoulder,
        HumanBodyBones.LeftUpperArm,
        HumanBodyBones.LeftLowerArm,
        HumanBodyBones.LeftHand,
        // left fingers
        HumanBodyBones.LeftThumbProximal,
        HumanBodyBones.LeftThumbIntermediate,
        HumanBodyBones.LeftThumbDistal,
        HumanBodyBones.LeftIndexProximal,
        HumanBodyBones.LeftIndexIntermediate,
        HumanBodyBones.LeftIndexDistal,
        HumanBodyBones.LeftMiddleProximal,
        HumanBodyBones.LeftMiddleIntermediate,
        HumanBodyBones.LeftMiddleDistal,
        HumanBodyBones.LeftRingProximal,
        HumanBodyBones.LeftRingIntermediate,
        HumanBodyBones.LeftRingDistal,
        HumanBodyBones.LeftLittleProximal,
        HumanBodyBones.LeftLittleIntermediate,
        HumanBodyBones.LeftLittleDistal,
        // right arm
        HumanBodyBones.RightShoulder,
        HumanBodyBones.RightUpperArm,
        HumanBodyBones.RightLowerArm,
        HumanBodyBones.RightHand,
        // right fingers
        HumanBodyBones.RightThumbProximal,
        HumanBodyBones.RightThumbIntermediate,
        HumanBodyBones.RightThumbDistal,
        HumanBodyBones.RightIndexProximal,
        HumanBodyBones.RightIndexIntermediate,
        HumanBodyBones.RightIndexDistal,
        HumanBodyBones.RightMiddleProximal,
        HumanBodyBones.RightMiddleIntermediate,
        HumanBodyBones.RightMiddleDistal,
        HumanBodyBones.RightRingProximal,
        HumanBodyBones.RightRingIntermediate,
        HumanBodyBones.RightRingDistal,
        HumanBodyBones.RightLittleProximal,
        HumanBodyBones.RightLittleIntermediate,
        HumanBodyBones.RightLittleDistal,
        // Left and right eyes
        HumanBodyBones.LeftEye,
        HumanBodyBones.RightEye,
    };

    /// <summary>
    /// The 30 finger bones, used to leave out or pick out hand bones during partial playback.
    /// </summary>
    public static HumanBodyBones[] handBones =
    {
        // left fingers
        HumanBodyBones.LeftThumbProximal,
        HumanBodyBones.LeftThumbIntermediate,
        HumanBodyBones.LeftThumbDistal,
        HumanBodyBones.LeftIndexProximal,
        HumanBodyBones.LeftIndexIntermediate,
        HumanBodyBones.LeftIndexDistal,
        HumanBodyBones.LeftMiddleProximal,
        HumanBodyBones.LeftMiddleIntermediate,
        HumanBodyBones.LeftMiddleDistal,
        HumanBodyBones.LeftRingProximal,
        HumanBodyBones.LeftRingIntermediate,
        HumanBodyBones.LeftRingDistal,
        HumanBodyBones.LeftLittleProximal,
        HumanBodyBones.LeftLittleIntermediate,
        HumanBodyBones.LeftLittleDistal,
        // right fingers
        HumanBodyBones.RightThumbProximal,
        HumanBodyBones.RightThumbIntermediate,
        HumanBodyBones.RightThumbDistal,
        HumanBodyBones.RightIndexProximal,
        HumanBodyBones.RightIndexIntermediate,
        HumanBodyBones.RightIndexDistal,
        HumanBodyBones.RightMiddleProximal,
        HumanBodyBones.RightMiddleIntermediate,
        HumanBodyBones.RightMiddleDistal,
        HumanBodyBones.RightRingProximal,
        HumanBodyBones.RightRingIntermediate,
        HumanBodyBones.RightRingDistal,
        HumanBodyBones.RightLittleProximal,
        HumanBodyBones.RightLittleIntermediate,
        HumanBodyBones.RightLittleDistal,
    };

    [Serializable]
    public struct MotionFrame
    {
        public int             number;
        public float           time;
        public SerializedConfig.TransformData[] boneData;
        public SerializedConfig.TransformData rootData;
        public BlendshapeData[] blendshapeData;
        public MotionFrame(int number, float time, SerializedConfig.TransformData[] boneData, SerializedConfig.TransformData rootData, BlendshapeData[] blendshapeData)
        {
            this.number = number;
            this.time = time;
            this.boneData = boneData;
            this.rootData = rootData;
            this.blendshapeData = blendshapeData;
        }

        /// <summary>
        /// Layout is time, bone count, each bone, root, blend shape entry count, each entry, and
        /// Deserialize must read in exactly this order. renderIndexes maps each renderer name to
        /// the integer written in place of the name.
        /// </summary>
        public void Serialize(BinaryWriter stream, Dictionary<string, int> renderIndexes)
        {
            // Serializing motion frames.
            stream.Write(time);

            // Writing all transform data
            stream.Write(boneData.Length);
            Array.ForEach(boneData, td => td.Serialize(stream));
            rootData.Serialize(stream);
            
            stream.Write(blendshapeData.Length);
            Array.ForEach(blendshapeData, bd => bd.Serialize(stream, renderIndexes));

        }
        /// <summary>
        /// Reads one frame in the order Serialize wrote it. At the end of the file the first read
        /// throws EndOfStreamException, which LoadMotion uses to stop; a frame cut short partway
        /// also throws and is never returned.
        /// </summary>
        public static MotionFrame Deserialize(BinaryReader stream, Dictionary<int, string> renderIndexes)
        {
            // Deserializing
            MotionFrame result = new MotionFrame();

            result.time = stream.ReadSingle();

            // bone data
            result.boneData = new SerializedConfig.TransformData[stream.ReadInt32()];
            for(int i = 0; i < result.boneData.Length; ++i)
            {
                result.boneData[i] = SerializedConfig.TransformData.Deserialize(stream);
            }

            result.rootData = SerializedConfig.TransformData.Deserialize(stream);
            // blendshapes
            result.blendshapeData = new BlendshapeData[stream.ReadInt32()];
            for (int i = 0; i < result.blendshapeData.Length; ++i)
            {
                result.blendshapeData[i] = BlendshapeData.Deserialize(stream, renderIndexes);
            }

            return result;
        }

    }

    [Serializable]
    public struct BlendshapeData
    {
        public string renderer;
        public float[] morphValues;
        public BlendshapeData(string rendererName, float[] morphValues)
        {
            renderer = rendererName;
            this.morphValues = morphValues;
        }
        /// <summary>
        /// Captures every current blend shape weight of the renderer, indexed as in its shared
        /// mesh.
        /// </summary>
        public BlendshapeData(SkinnedMeshRenderer renderer, string rendererName)
        {
            this.renderer = rendererName;
            morphValues = new float[renderer.sharedMesh.blendShapeCount];
            for (int i = 0; i < morphValues.Length; i++)
            {
                morphValues[i] = renderer.GetBlendShapeWeight(i);
            }
        }

        /// <summary>
        /// Writes the renderer's integer index instead of its name, then the weight count and the
        /// weights; renderer must be a key in renderIndexes.
        /// </summary>
        public void Serialize(BinaryWriter stream, Dictionary<string, int> renderIndexes)
        {
            stream.Write(renderIndexes[renderer]);
            stream.Write(morphValues.Length);
            Array.ForEach(morphValues, f => stream.Write(f));
        }
        /// <summary>
        /// Turns the stored integer back into the renderer name using the table LoadMotion read
        /// from the file header.
        /// </summary>
        public static BlendshapeData Deserialize(BinaryReader stream, Dictionary<int, string> renderIndexes)
        {
            BlendshapeData result = new BlendshapeData();
            result.renderer = renderIndexes[stream.ReadInt32()];
            result.morphValues = new float[stream.ReadInt32()];
            for (int i = 0; i < result.morphValues.Length; ++i)
            {
                result.morphValues[i] = stream.ReadSingle();
            }
            return result;
        }
    }

    /// <summary>
    /// Both events are replaced with fresh instances, so listeners assigned in the Inspector are
    /// dropped and other components must subscribe after Awake.
    /// </summary>
    private void Awake()
    {
        onPlayStopEvent = new UnityEvent();
        onLoadMotionEvent = new UnityEvent();
    }

    // Use this for initialization
    void Start()
    {
        // Requires LoadAvatar.avatarIk to already hold the loaded avatar when Start runs.
        animator = LoadAvatar.avatarIk.GetComponent<Animator>();
        rootTransform = LoadAvatar.avatarIk.references.root;
        dynamicBones = animator.GetComponentsInChildren<DynamicBone>();
        springBones = animator.GetComponentsInChildren<VRMSpringBone>();
        
        replayEyes = replayHands = replayExpressions = replayMotion = true;

        // Each group is sorted by object name, TwistRelaxer transforms first, so the index layout
        // depends on names rather than on hierarchy order.
        IEnumerable<Transform> additionalBones = LoadAvatar.avatarIk.GetComponentsInChildren<TwistRelaxer>().Select(t => t.transform).OrderBy(t => t.gameObject.name);
        additionalBones = additionalBones.Concat(LoadAvatar.avatarIk.GetComponentsInChildren<AdditionalBone>().Select(t => t.transform).OrderBy(t => t.gameObject.name));
        additionalTransforms = additionalBones.ToArray();

        avatarRoot = LoadAvatar.avatarIk.transform;

        SkinnedMeshRenderer[] skinMeshRenderers = LoadAvatar.avatarIk.GetComponentsInChildren<SkinnedMeshRenderer>();
        renderers = new Dictionary<string, SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer s in skinMeshRenderers)
        {
            renderers[GeneralUtil.GetObjectPath(s.transform, avatarRoot)] = s;
        }     

    }

    /// <summary>
    /// Captures the current pose in the shared boneData layout. Transforms with an AdditionalBone
    /// component are stored in world space and all others in local space; a bone the avatar does
    /// not map leaves its slot at the default value.
    /// </summary>
    SerializedConfig.TransformData[] GetHumanoidTransforms()
    {
        SerializedConfig.TransformData[] output = new SerializedConfig.TransformData[bonesToRecord.Length + additionalTransforms.Length];
        for (int i = 0; i < output.Length; i++)
        {
            Transform t;
            if (i < bonesToRecord.Length)
            {
                t = animator.GetBoneTransform(bonesToRecord[i]);
            }
            else
            {
                t = additionalTransforms[i - bonesToRecord.Length];
            }

            if (t != null)
            {
                if (t.GetComponent<AdditionalBone>() == null)
                {
                    output[i] = new SerializedConfig.TransformData(t.localPosition, t.localRotation);
                }
                else
                {
                    output[i] = new SerializedConfig.TransformData(t.position, t.rotation);
                }
            }
        }
        return output;
    }

    /// <summary>
    /// Applies a blend between two frames' bone arrays, where rate 0 gives transformData and 1
    /// gives transformDataNext, using the same local or world space choice as
    /// GetHumanoidTransforms. Both arrays are read by index, so they must share the current layout.
    /// </summary>
    void SetHumanoidTransforms(SerializedConfig.TransformData[] transformData, SerializedConfig.TransformData[] transformDataNext, float rate)
    {
        for (int i = 0; i < transformData.Length; i++)
        {
            Transform t;
            if (i < bonesToRecord.Length)
            {
                t = animator.GetBoneTransform(bonesToRecord[i]);
            }
            else
            {
                t = additionalTransforms[i - bonesToRecord.Length];
            }

            if (t != null)
            {
                if (t.GetComponent<AdditionalBone>() == null)
                {
                    t.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    t.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
                else
                {
                    t.position = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    t.rotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
            }
        }
    }

    /// <summary>
    /// Blends only the humanoid bones listed in bonesToApply, always in local space, plus the
    /// additional transforms when doAdditionalTransforms is true. Indexes come from bonesToRecord,
    /// so a listed bone that is not in bonesToRecord has no effect.
    /// </summary>
    void SetPartialHumanoidTransforms(HumanBodyBones[] bonesToApply, SerializedConfig.TransformData[] transformData, SerializedConfig.TransformData[] transformDataNext, float rate, bool doAdditionalTransforms = false)
    {
        for (int i = 0; i < bonesToRecord.Length; i++)
        {
            
            if (bonesToApply.Contains(bonesToRecord[i]))
            {
                Transform t = animator.GetBoneTransform(bonesToRecord[i]);

                if (t != null)
                {
                    t.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    t.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
            }
        }

        if (doAdditionalTransforms)
        {
            for (int i = bonesToRecord.Length; i < bonesToRecord.Length + additionalTransforms.Length; i++)
            {
                Transform t = additionalTransforms[i - bonesToRecord.Length];
                if (t != null)
                {
                    if (t.GetComponent<AdditionalBone>() == null)
                    {
                        t.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                        t.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                    }
                    else
                    {
                        t.position = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                        t.rotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One entry per renderer in the dictionary's enumeration order; SetBlendshapeData pairs the
    /// entries of two frames by index.
    /// </summary>
    BlendshapeData[] GetBlendshapeData()
    {
        BlendshapeData[] output = new BlendshapeData[renderers.Count];
        int index = 0;

        foreach (var pair in renderers)
        {
            output[index] = new BlendshapeData(pair.Value, pair.Key);
            index++;
        }
        return output;
    }

    /// <summary>
    /// Each weight is lerped between the two frames. Entries are paired by position, so dataNext
    /// must list the same renderers in the same order with at least as many weights, and every
    /// renderer name must be a key in renderers.
    /// </summary>
    void SetBlendshapeData(BlendshapeData[] data, BlendshapeData[] dataNext, float rate)
    {
        for (int i = 0; i < data.Length; i++)
        {
            for (int j = 0; j < data[i].morphValues.Length; j++)
            {
                renderers[data[i].renderer].SetBlendShapeWeight(j, Mathf.Lerp(data[i].morphValues[j], dataNext[i].morphValues[j], rate));
            }
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (recording)
        {
            // A sample is taken only when elapsed time crosses into a new frameDelay slot, and
            // late calls skip slots; e.g. at 1/60, elapsed 0.06 s after frame 1 gives frame 3, so
            // numbers go 1, 3.
            int frame = Mathf.FloorToInt((Time.time - startTime) / frameDelay);
            if (frame > currentFrame)
            {
                currentFrame = frame;
                // The stored time is the slot start, frame * frameDelay, not Time.time, so samples
                // sit on an even grid.
                savedMotion.Add(new MotionFrame(currentFrame, frame * frameDelay, GetHumanoidTransforms(), new SerializedConfig.TransformData(rootTransform), GetBlendshapeData()));
            }
        }
        else if(playback)
        {
            float time = Time.time - startTime;
            // Advances past every frame whose successor's time has already passed, so currentFrame
            // ends just before the first frame not yet reached.
            while(currentFrame + 1 < savedMotion.Count && savedMotion[currentFrame + 1].time < time)
            {
                currentFrame++;
            }
            
            // With no successor left there is nothing to interpolate towards, so playback ends and
            // listeners are told; a one-frame motion therefore stops on the first LateUpdate.
            if(currentFrame + 1 >= savedMotion.Count)
            {
                StopPlayback();
                onPlayStopEvent.Invoke();
                return;
            }

            // Fraction of the way from the current frame to the next; e.g. frames at 0.5 and 0.6 s
            // with 0.525 s elapsed give rate 0.25.
            float rate = (time - savedMotion[currentFrame].time) / (savedMotion[currentFrame + 1].time - savedMotion[currentFrame].time);
            // With every bone switch on, the whole boneData array, additional transforms included,
            // is applied in one pass.
            if (replayMotion && replayEyes && replayHands)
            {
                SetHumanoidTransforms(savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate);   
                rootTransform.localPosition = Vector3.Lerp(savedMotion[currentFrame].rootData.position, savedMotion[currentFrame + 1].rootData.position, rate);
                rootTransform.localRotation = Quaternion.Slerp(savedMotion[currentFrame].rootData.rotation, savedMotion[currentFrame + 1].rootData.rotation, rate);
            }
            else
            {
                if (replayMotion)
                {
                    // Body-only set: bonesToRecord minus the 30 finger bones and both eyes,
                    // leaving 22 bones.
                    List<HumanBodyBones> motionBones = new List<HumanBodyBones>(bonesToRecord);
                    // removes hand and eye bones
                    motionBones.RemoveAll(b => handBones.Contains(b));
                    motionBones.Remove(HumanBodyBones.LeftEye);
                    motionBones.Remove(HumanBodyBones.RightEye);

                    // Passing true also applies the additional transforms together with the body.
                    SetPartialHumanoidTransforms(motionBones.ToArray(), savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate, true);
                    rootTransform.localPosition = Vector3.Lerp(savedMotion[currentFrame].rootData.position, savedMotion[currentFrame + 1].rootData.position, rate);
                    rootTransform.localRotation = Quaternion.Slerp(savedMotion[currentFrame].rootData.rotation, savedMotion[currentFrame + 1].rootData.rotation, rate);
                }

                if (replayEyes)
                {
                    SetPartialHumanoidTransforms(new HumanBodyBones[] {HumanBodyBones.LeftEye, HumanBodyBones.RightEye}, savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate);
                }

                if (replayHands)
                {
                    SetPartialHumanoidTransforms(handBones, savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate);
                }                
            }


            // Blend shapes follow their own switch, independent of the bone switches.
            if(replayExpressions)
                SetBlendshapeData(savedMotion[currentFrame].blendshapeData, savedMotion[currentFrame + 1].blendshapeData, rate);
        }
    }


    /// <summary>
    /// Discards any previous recording and resets physics bones; currentFrame starts at -1 so the
    /// first LateUpdate samples frame 0.
    /// </summary>
    public void StartRecording()
    {
        recording = true;
        startTime = Time.time;
        currentFrame = -1;
        savedMotion = new List<MotionFrame>();
        ResetPhysics();
    }
    public void StopRecording()
    {
        recording = false;
    }

    /// <summary>
    /// Does nothing without recorded or loaded frames. The avatar's IK component is disabled and
    /// physics reset only when body motion is replayed; otherwise IK stays enabled.
    /// </summary>
    public void StartPlayback()
    {
        if(savedMotion == null || savedMotion.Count == 0)
            return;
        playback = true;
        startTime = Time.time;
        currentFrame = 0;
        if (replayMotion)
        {
            LoadAvatar.avatarIk.enabled = false;
            ResetPhysics();
        }
    }
    /// <summary>
    /// Re-enables the IK component whether or not StartPlayback disabled it.
    /// </summary>
    public void StopPlayback()
    {
        playback = false;
        LoadAvatar.avatarIk.enabled = true;
    }

    /// <summary>
    /// Calls ResetPosition on each cached DynamicBone and Setup(false) on each VRMSpringBone, so
    /// Start must have filled both arrays.
    /// </summary>
    public void ResetPhysics()
    {
        foreach(var bone in dynamicBones)
        {
            bone.ResetPosition();
        }

        foreach (var bone in springBones)
        {
            bone.Setup(false);
        }
    }

    /// <summary>
    /// Writes a header of each renderer path with its index, then the string "---", then every
    /// frame with no frame count; LoadMotion reads the same layout back. Returns without writing
    /// while recording, when nothing exists to save, or when the dialog yields no path.
    /// </summary>
    public void SaveMotion()
    {
        if (recording || savedMotion == null)
            return;

        string path = Crosstales.FB.FileBrowser.SaveFile("Motion data", "", "motion", new Crosstales.FB.ExtensionFilter("Motion", "trmotion"));

        if (path == null || path.Length == 0)
            return;

        try
        {
            
            // FileMode.Create overwrites an existing file at the chosen path.
            using (BinaryWriter stream = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write)))
            {
                // Creating render database
                Dictionary<string, int> renderIndexes = new Dictionary<string, int>();
                int index = 0;
                foreach (var r in renderers.Keys)
                {
                    renderIndexes[r] = index;
                    stream.Write(r);
                    stream.Write(index);
                    index += 1;
                }

                stream.Write("---");

                // Serializing motion frames.
                savedMotion.ForEach(m => m.Serialize(stream, renderIndexes));
            }
        }
        catch (Exception e)
        {
            // Any error while writing is shown in the error window instead of propagating.
            ErrorWindow.instance.DisplayErrorWindow(e.Message);
        }
    }

    /// <summary>
    /// Returns at once while recording or playing, because loading replaces savedMotion. Reads the
    /// header table up to the "---" marker, then frames until the stream ends, and raises
    /// onLoadMotionEvent only if no other exception occurred.
    /// </summary>
    public void LoadMotion()
    {
        if (recording || playing)
            return;
        string path = Crosstales.FB.FileBrowser.OpenSingleFile("Motion data", "", new Crosstales.FB.ExtensionFilter("Motion", "trmotion"));

        if (path == null || path.Length == 0)
            return;

        try
        {
            using (BinaryReader stream = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read)))
            {
                
                
                string line;
                Dictionary<int, string> renderIndexes = new Dictionary<int, string>();
                while ((line = stream.ReadString()) != "---")
                {
                    var index = stream.ReadInt32();
                    renderIndexes[index] = line;
                   
                }

                // The previous motion is discarded only after the header has been read; an error
                // other than end of stream while reading frames leaves the frames read so far in
                // savedMotion.
                savedMotion = new List<MotionFrame>();

                try
                {
                    // The frame count is not stored, so reading continues until
                    // EndOfStreamException marks the end of the file.
                    while (true)
                    {
                        savedMotion.Add(MotionFrame.Deserialize(stream, renderIndexes));
                    }
                }
                catch(EndOfStreamException)
                {

                }
                
            }
            onLoadMotionEvent.Invoke();
        }
        catch (Exception e)
        {
            ErrorWindow.instance.DisplayErrorWindow("Error: " + e.Message);
        }
    }
}
