// Stands in for the Unity engine: UnityEngine.Material, a shader with named values (colours, textures, numbers) kept; nothing drawn.
// A colour never set reads white, as the shaders' _Color starts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		List<int> mIds = new List<int>();
		List<object> mValues = new List<object>();

		internal Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>
		/// The copy constructor is internal in this stub, whereas Unity's Material(Material) is
		/// public; the copy takes over the shader, name and every stored value.
		/// </summary>
		internal Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			mIds.AddRange(source.mIds);
			mValues.AddRange(source.mValues);
		}

		object Get(int id)
		{
			int i = mIds.IndexOf(id);
			return i < 0 ? null : mValues[i];
		}

		void Set(int id, object value)
		{
			int i = mIds.IndexOf(id);
			if (i < 0) {
				mIds.Add(id);
				mValues.Add(value);
			} else {
				mValues[i] = value;
			}
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID)
		{
			object v = Get(nameID);
			return v is Color ? (Color)v : Color.white;
		}
		public void SetColor(string name, Color value) { Set(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { Set(nameID, value); }
		public void SetFloat(string name, float value) { Set(Shader.PropertyToID(name), value); }
		public void SetVector(string name, Vector4 value) { Set(Shader.PropertyToID(name), value); }
		public Texture GetTexture(string name) { return Get(Shader.PropertyToID(name)) as Texture; }
		public void SetTexture(string name, Texture value) { Set(Shader.PropertyToID(name), value); }
	}
}
