namespace Obstacles
{
    /// <summary>
    /// A controller that an ActorObstacle steps each frame while active.
    /// </summary>
    public interface IObstacleController
    {
        bool Active { get; set; }
        void UpdateController();
        void Spawn();
    }
}
