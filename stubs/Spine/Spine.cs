// Stand-in for the Spine animation runtime: the named types only (used in DelegateFactory's delegate signatures).
namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    }

    public class Event
    {
    }
}

namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface ISkeletonAnimation
    {
    }

    public class SkeletonRenderer
    {
        public delegate void SkeletonRendererDelegate(SkeletonRenderer renderer);
        public delegate void InstructionDelegate(SmartMesh.Instruction instruction);

        public class SmartMesh
        {
            public class Instruction
            {
            }
        }
    }
}
