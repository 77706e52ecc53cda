/*
 * Base class for obstacle controllers that register in the actor's update list instead of the
 * physics list. Start adds the controller there, and UpdateController and Spawn do nothing until a
 * subclass overrides them.
 */
using UnityEngine;
namespace Obstacles
{
    public class BaseUpdateController : ABaseController, IObstacleController
    {
        public BaseUpdateController()
        {

        }

        public override void Start()
        {
            base.Start();
            mActor.AddUpdateController(this);
        }

        public virtual void UpdateController()
        {

        }

        public virtual void Spawn()
        {

        }
    }
}
