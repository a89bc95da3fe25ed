// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): the output devices, written for this
// project. The screen and the speaker are standard output; cameras render nothing; particles are
// counted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, aspect = 16f / 9;
		public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		public void RenderWithShader(Shader shader, string replacementTag) { }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("[sound] " + clip.name);
	}

	public class AudioLowPassFilter : Behaviour { }

	public class ParticleSystem : Component
	{
		public struct EmitParams { public Vector3 rotation3D; }
		public int particleCount { get; private set; }
		public void Emit(int count) => particleCount += count;
		public void Emit(EmitParams emitParams, int count) => particleCount += count;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string value;
		public Material material = new Material();

		public string text
		{
			get => value;
			set => Console.WriteLine("[text] " + (this.value = value));
		}
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			event Action listeners;
			public void AddListener(Action call) => listeners += call;
			public void Invoke() => listeners?.Invoke();
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Host.sceneName };
		// The scene is built at the end of the frame.
		public static void LoadScene(string sceneName) => Host.nextScene = sceneName;
	}
}
