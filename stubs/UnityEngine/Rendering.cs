// Stand-in for the Unity engine: materials, textures, meshes and renderers. Nothing is drawn;
// each holds what is set on it.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        // Only blank textures are made (missing art); the size is not kept.
        public Texture2D(int width, int height)
        {
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        // The renderer whose own copy this is (see Renderer.material).
        internal Renderer owner;

        public Texture mainTexture { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class Mesh : Object
    {
        // The filter whose own copy this is (see MeshFilter.mesh).
        internal MeshFilter owner;

        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public sealed class MeshFilter : Component
    {
        private Mesh meshValue;

        // As in Unity, the filter's own mesh: the mesh it was given (perhaps shared with other
        // filters) is copied on first use, so changing it changes only this filter. A filter left
        // without a mesh gets a blank one (missing art).
        public Mesh mesh
        {
            get
            {
                if (meshValue == null)
                {
                    meshValue = new Mesh { owner = this };
                }
                else if (!ReferenceEquals(meshValue.owner, this))
                {
                    var copy = new Mesh { owner = this, name = meshValue.name, uv = (Vector2[])meshValue.uv?.Clone() };
                    meshValue = copy;
                }
                return meshValue;
            }
            set { meshValue = value; }
        }
    }

    public class Renderer : Component
    {
        private Material materialValue;

        // As in Unity, the renderer's own material: the material it was given (perhaps shared with
        // other renderers) is copied on first use, so changing it changes only this renderer. A renderer left without a
        // material gets a blank one (missing art).
        public Material material
        {
            get
            {
                if (materialValue == null)
                {
                    materialValue = new Material { owner = this };
                }
                else if (!ReferenceEquals(materialValue.owner, this))
                {
                    materialValue = new Material { owner = this, name = materialValue.name, mainTexture = materialValue.mainTexture, color = materialValue.color };
                }
                return materialValue;
            }
            set { materialValue = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
