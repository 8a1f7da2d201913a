namespace Code.Infrastructure.Camera
{
    /// <summary>
    /// Holds the camera's current state; Enter switches to another.
    /// </summary>
    public class CameraStateMachine
    {
        public CameraBaseState CurrentBaseState { get; private set; }

        public void Enter(CameraBaseState state) => CurrentBaseState = state;
    }

    /// <summary>
    /// Base of the camera's states.
    /// </summary>
    public abstract class CameraBaseState
    {
    }
}
