using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class BasicUIEffect : MonoBehaviour
{
	// allows easy, structured creation of multiple components
	public struct ParticleUI 
	{
		// binding component of the particle
		public Image This;
		
		// each particle has its own data
		public float ScaleRate;
		public float RotationRate;
		public float Speed;
	}

	private ParticleUI[] mParticles; // container for the particles
	private RectTransform mRectTrans; // components from parent

	private float mTime;
	private bool mStart = false;

	[SerializeField] private Image[] mImagePrefab;
	[SerializeField] private float mScaleRate;
	[SerializeField] private float mRotationRate;
	[SerializeField] private float mLifeTime;
	[SerializeField] private float mSpeed;
	[SerializeField] private int mElementCount;

	public RectTransform RectTrans
	{
		get{ return mRectTrans; }
	}

	void Awake()
	{
		mRectTrans = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update()
	{
		// Nothing runs until Burst is called, and then mParticles is never null.
		if (mStart)
		{
			// calculate life time
			float dt = Time.time - mTime;
			
			// check the life time
			if (dt > mLifeTime)
			{
				// once the life time has passed, delete the particles
				for (int i = 0; i < mParticles.Length; ++i)
				{
					// The particles are children of this object, so they also go with the effect;
					// destroying them first makes the teardown explicit.
					Destroy(mParticles[i].This.gameObject);
				}
				
				// delete the effect
				Destroy(this.gameObject);
			}
			else
			{
				for (int i = 0; i < mParticles.Length; ++i)
				{
					// ParticleUI is a struct passed by value, but its Image is a reference, so
					// changes reach the real particle. Changes to the rate fields inside
					// UpdateParticle would be lost.
					UpdateParticle(mParticles[i]);
				}
			}
		}
	}

	public void Burst()
	{
		// Calling Burst again replaces the array, and earlier particles are no longer tracked or
		// destroyed by the lifetime check.
		mParticles = new ParticleUI[mElementCount];

		mTime = Time.time;

		for (int i = 0; i < mElementCount; ++i)
		{
			// Random.Range with int arguments excludes the max, so any prefab can be picked; an
			// empty mImagePrefab throws.
			Image element = Instantiate(mImagePrefab[Random.Range(0, mImagePrefab.Length)]);
			element.name = "Particle";
			element.transform.SetParent(this.transform);
			element.rectTransform.anchoredPosition = Vector3.zero;
			
			ParticleUI data; // store the parameters
			data.This = element;
			data.ScaleRate = mScaleRate;
			data.RotationRate = mRotationRate;
			data.Speed = mSpeed;
			// A random heading; particles move along their own right axis, so this spreads them
			// radially.
			data.This.rectTransform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
			
			mParticles[i] = data; // save the component
		}

		mStart = true;
	}
	
	void UpdateParticle(ParticleUI i_particle)
	{
		// update the size
		Vector3 scale = i_particle.This.rectTransform.localScale;
		float delta_scale = i_particle.ScaleRate * Time.deltaTime;
		// Scale shrinks linearly and is not clamped: with ScaleRate 2 a particle at scale 1
		// reaches 0 after 0.5 s and then flips negative.
		scale.x -= delta_scale;
		scale.y -= delta_scale;
		scale.z -= delta_scale;
		i_particle.This.rectTransform.localScale = scale;
		
		// update rotation
		Vector3 rotation = i_particle.This.rectTransform.rotation.eulerAngles;
		rotation.z += (i_particle.RotationRate * Time.deltaTime);
		i_particle.This.rectTransform.rotation = Quaternion.Euler(rotation);
		
		// update the position
		Vector3 velocity = i_particle.This.rectTransform.right * (i_particle.Speed * Time.deltaTime);
		i_particle.This.rectTransform.Translate(velocity);
	}
}
