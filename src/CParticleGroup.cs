/*
 * Wraps a scene object's particle systems and optional line renderer so the simulation can emit,
 * draw or hand-feed particles, with the object switched off once idle. The constructor registers
 * the group in SParticles.m_particlesGroups and leaves the object inactive. Each emit or draw call
 * reactivates it and records the frame. OnUpdate then either pushes the hand-built particle buffer
 * (ManualDisplay) or stops emission after the last emit and deactivates the object when no
 * particles remain. Draw assigns sorting orders from the shared SDisplay counter.
 */
using UnityEngine;

public class CParticleGroup
{
	public	enum	Layer
	{
		InObjects,
		InBackOfWater,
		InFrontOfWater,
		Front,
		ManualDisplay
	}

	public Transform					m_transform;
	public ParticleSystem[]				m_particlesSystems;
	public Layer						m_displayLayer;
	/// <summary>
	/// Starts at int.MinValue so a group that has never emitted counts as idle in OnUpdate.
	/// </summary>
	public int							m_lastFrameEmit = int.MinValue;
	public LineRenderer					m_lineRenderer;

	ParticleSystem.Particle[]			m_particles;
	Renderer							m_particlesRenderer;
	/// <summary>
	/// Number of entries filled in m_particles this frame; OnUpdate resets it to zero.
	/// </summary>
	int									m_particlesNb;

	internal CParticleGroup(string goName, Layer displayLayer = Layer.InObjects)
	{
		GameObject	go = GameObject.Find(goName);
		if (go == null)
			Debug.LogError("Particle gameobject '" + goName + "' not found\n");
		m_transform = go.transform;
		m_displayLayer = displayLayer;

		m_particlesSystems = m_transform.GetComponentsInChildren<ParticleSystem>();
		m_lineRenderer = m_transform.GetComponentInChildren<LineRenderer>();
		SParticles.m_particlesGroups.Add(this);
		m_transform.gameObject.SetActive(false);
		// ManualDisplay groups stay active and get a buffer sized to the first system's maximum,
		// which DrawCustomPart fills each frame.
		if (m_displayLayer == Layer.ManualDisplay)
		{
			go.SetActive(true);

			m_particles = new ParticleSystem.Particle[m_particlesSystems[0].maxParticles];
			for (int i = 0; i < m_particles.Length; i++)
				m_particles[i].startLifetime = 1;
			m_particlesRenderer = m_particlesSystems[0].GetComponent<Renderer>();
		}
	}

	public int	GetNbCustomParts()
	{
		return m_particlesSystems[0].particleCount;
	}

	public void	EmitAtFrequency(Vector2 pos, double frequency, bool isLighted = true, float speed = 0, float variability = 0.4f, float angleMin = 0, float angleMax = 360, bool isLightedOnlyBySun = false)
	{
		// Emits the number of whole periods crossed during the last simulation step, with pos.x
		// shifting the phase so groups at different x don't fire together. Example at x 0,
		// frequency 10: time 1.00 to 1.05 gives 10 − 10 = 0, and 1.05 to 1.10 gives 11 − 10 = 1.
		EmitNb(pos, (int)(GVars.m_simuTimeD * frequency + pos.x) - (int)((GVars.m_simuTimeD - G.m_simuDeltaTimeD) * frequency + pos.x), isLighted, speed, variability, angleMin, angleMax, isLightedOnlyBySun);
	}

	public void	EmitNb(Vector2 pos, int nb, bool isLighted = true, float speed = 0, float variability = 0.4f, float angleMin = 0, float angleMax = 360, bool isLightedOnlyBySun = false)
	{
		m_transform.gameObject.SetActive(true);
		m_transform.position = pos;
		m_lastFrameEmit = Time.frameCount;

		for (int j = 0; j < m_particlesSystems.Length; j++)
		{
			// Each system gets nb particles. When lit, the light is sampled per particle at pos
			// clamped two cells inside the grid edge, or taken from the sun only.
			for (int i = 0; i < nb; i++)
			{
				ParticleSystem.EmitParams	ep = new ParticleSystem.EmitParams()
				{
					position = pos,
					startSize = m_particlesSystems[j].startSize,
					rotation = Random.Range(angleMin, angleMax),
					startColor = Color.white
				};
				if (isLighted)
				{
					float	light = isLightedOnlyBySun ?
						0.2f + 0.8f * G.m_sunLight :
						SSingleton<SWorld>.Inst.GetLight(new Vector2(Mathf.Clamp(pos.x, 2, G.m_gs.x - 3), Mathf.Clamp(pos.y, 2, G.m_gs.y - 3)), true);
					ep.startColor = new Color(light, light, light, 1);
				}
				ep.startLifetime = m_particlesSystems[j].startLifetime * Random.Range(variability, 1.0f);
				// Under five particles the angle is random. From five up they spread evenly from
				// angleMin to angleMax inclusive, so nb 5 over 0 to 360 gives 0, 90, 180, 270 and
				// 360.
				float	angle = (nb < 5 ? Random.Range(angleMin, angleMax) : Mathf.Lerp(angleMin, angleMax, i / (nb - 1.0f))) * Mathf.Deg2Rad;
				ep.velocity = SMisc.GetVector(angle, Random.Range(speed * variability, speed));
				m_particlesSystems[j].Emit(ep, 1);
			}
		}
	}

	public void	EmitAuto(Vector2 pos, float angle = 0)
	{
		m_transform.gameObject.SetActive(true);
		m_transform.position = pos;
		m_transform.eulerAngles = new Vector3(0, 0, angle);
		m_lastFrameEmit = Time.frameCount;

		for (int i = 0; i < m_particlesSystems.Length; i++)
		{
			var emission = m_particlesSystems[i].emission;
			emission.enabled = true;
		}
	}

	public void DrawLine(int nbPoints)
	{
		m_transform.gameObject.SetActive(true);
		m_lineRenderer.SetVertexCount(nbPoints);
		m_lastFrameEmit = Time.frameCount;
	}

	public void	DrawCustomPart(Vector2 p, float radius, Color color, float angle = 0, float lifetime = 1, bool isLighted = true)
	{
		// Parts beyond the buffer's capacity are dropped for this frame.
		if (m_particlesNb >= m_particles.Length)
			return;

		// Positions are stored relative to the player because OnUpdate moves the system to the
		// player's position.
		m_particles[m_particlesNb].position = p - G.m_player.Pos;
		m_particles[m_particlesNb].startLifetime = 1;
		m_particles[m_particlesNb].lifetime = lifetime;
		m_particles[m_particlesNb].rotation = angle;
		m_particles[m_particlesNb].startSize = radius * 0.33f;
		float	light = isLighted ? SSingleton<SWorld>.Inst.GetLight(p, true) : 1;
		m_particles[m_particlesNb].startColor = new Color(light * color.r, light * color.g, light * color.b, color.a);
		m_particlesRenderer.sortingOrder = SDisplay.m_sortingOrder;
		m_particlesNb++;
	}

	/// <summary>
	/// Each particle system gets its own sorting order by advancing the shared counter. The line
	/// renderer takes the value before the first increment, the same as the first system.
	/// </summary>
	internal void	Draw()
	{
		if (m_lineRenderer != null)
			m_lineRenderer.sortingOrder = SDisplay.m_sortingOrder;
		for (int i = 0; i < m_particlesSystems.Length; i++)
			m_particlesSystems[i].GetComponent<Renderer>().sortingOrder = SDisplay.m_sortingOrder++;
	}

	internal void	OnUpdate()
	{
		// ManualDisplay hands over this frame's parts and resets the count, so DrawCustomPart must
		// be called every frame to keep them shown.
		if (m_displayLayer == Layer.ManualDisplay)
		{
			m_particlesSystems[0].SetParticles(m_particles, m_particlesNb);
			m_particlesSystems[0].transform.position = G.m_player.Pos;
			m_particlesNb = 0;
		}
		else if (m_transform.gameObject.activeInHierarchy && Time.frameCount > m_lastFrameEmit + 1)
		{
			// Other groups wait until two frames after the last emit, then switch off emission.
			// They deactivate only once every system is empty, so live particles can finish.
			int	nbParticles = 0;
			for (int i = 0; i < m_particlesSystems.Length; i++)
			{
				var emission = m_particlesSystems[i].emission;
				emission.enabled = false;
				nbParticles += m_particlesSystems[i].particleCount;
			}
			if (nbParticles == 0)
				m_transform.gameObject.SetActive(false);
		}
	}
}
