/*
 * Destroys any pizza that collides with this object. When a particle prefab is assigned, it also
 * spawns that effect at the mouth transform's position and rotation, and parents it to this object
 * so the effect follows it.
 */
using UnityEngine;

namespace Obstacles
{
    public class EatPizza : MonoBehaviour
    {
        public ParticleSystem mParticle;
        public Transform mMouthTransfrom;

        private void OnCollisionEnter(Collision i_collision)
        {
            Pizza pizza = i_collision.collider.GetComponent<Pizza>();

            if(pizza != null)
            {
                Destroy(pizza.gameObject);

                if (mParticle != null)
                {
                    ParticleSystem fx = Instantiate(mParticle, mMouthTransfrom.position, mMouthTransfrom.rotation);
                    fx.transform.parent = transform;
                }
            }
        }
    }
}
