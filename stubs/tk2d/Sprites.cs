// Sustituto de 2D Toolkit (no servido por ningún registro): sprites, textos y animaciones de marcador.
// Los sprites y las animaciones son arte: aquí un sprite es solo un nombre y un clip solo su duración.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	static readonly List<string> nombres = new List<string> { string.Empty };

	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public string nombre_sprite { get { return nombres[spriteId]; } }

	/// <summary>Cada nombre recibe su id la primera vez que se pide.</summary>
	public int GetSpriteIdByName(string nombre)
	{
		int id = nombres.IndexOf(nombre);
		if (id < 0)
		{
			nombres.Add(nombre);
			id = nombres.Count - 1;
		}
		return id;
	}

	public void SetSprite(string nombre) { spriteId = GetSpriteIdByName(nombre); }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;

	/// <summary>El texto que se ve: el que había en el último Commit.</summary>
	public string texto_mostrado { get; private set; }

	public void Commit() { texto_mostrado = text; }
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public int frames = 1;
	public float fps = 30;
	public bool loop;

	public float duracion { get { return frames / fps; } }
}

/// <summary>Los clips vienen del prefab de marcador: una línea "Nombre frames fps [loop]" cada uno.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	void Lee(string linea)
	{
		string[] partes = linea.Split(' ');
		clips = clips.Concat(new[] { new tk2dSpriteAnimationClip {
			name = partes[0],
			frames = int.Parse(partes[1]),
			fps = float.Parse(partes[2], System.Globalization.CultureInfo.InvariantCulture),
			loop = partes.Length > 3 && partes[3] == "loop" } }).ToArray();
	}
}

/// <summary>Un clip suena sus frames a sus fps y se para, salvo que sea en bucle; un clip que no existe nunca está sonando.</summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	public int clipId = -1;
	float tiempo;

	public bool Playing { get; private set; }

	public tk2dSpriteAnimationClip clip_actual { get { return anim != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null; } }

	public int GetClipIdByName(string nombre)
	{
		return anim == null ? -1 : System.Array.FindIndex(anim.clips, c => c.name == nombre);
	}

	public tk2dSpriteAnimationClip GetClipByName(string nombre)
	{
		int id = GetClipIdByName(nombre);
		return id < 0 ? null : anim.clips[id];
	}

	public void Play(int id)
	{
		clipId = id;
		tiempo = 0;
		Playing = clip_actual != null;
	}

	public void Play(string nombre) { Play(GetClipIdByName(nombre)); }
	public void Play() { Play(clipId); }
	public void Stop() { Playing = false; }

	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && clip != null && clip == clip_actual; }

	void Update()
	{
		if (!Playing) return;
		tiempo += Time.deltaTime;
		if (!clip_actual.loop && tiempo >= clip_actual.duracion) Playing = false;
	}
}
