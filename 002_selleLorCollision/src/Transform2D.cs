using System;
using Microsoft.Xna.Framework;

namespace selleLor.Collision
{
    /// <summary>
    /// A model-to-world transformation.
    /// </summary>
    public class Transform2D:IEquatable<Transform2D>
    {
        private Matrix transformationMatrix;
        /// <summary>
        /// dirty means the combined matrix must be rebuilt; each part matrix has its own flag so
        /// only changed parts are recomputed.
        /// </summary>
        private bool dirty;

        private Matrix originMatrix;
        private bool originMatrixDirty;
        private Matrix scaleMatrix;
        private bool scaleMatrixDirty;
        private Matrix translationMatrix;
        private bool translationMatrixDirty;
        private Matrix rotationMatrix;
        private bool rotationMatrixDirty;

        private Vector2? origin;
        private Vector2? position;
        private Vector2? scale;
        private float orientation;

        /// <summary>
        /// Gets or sets the transform's position.
        /// </summary>
        public Vector2? Position
        {
            get { return position; }
            set
            {
                // Nullable comparison: setting null when a value exists counts as a change and
                // later gives an identity translation.
                if (position != value)
                {
                    translationMatrixDirty = true;
                    position = value;
                    if (Changed != null)
                        Changed(this, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the transform's rotation.
        /// </summary>
        public float Orientation
        {
            get { return orientation; }
            set
            {
                // Changes no larger than float.Epsilon are ignored and raise no Changed event.
                if (Math.Abs(orientation - value) > float.Epsilon)
                {
                    rotationMatrixDirty = true;
                    orientation = value;
                    if (Changed != null)
                        Changed(this, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the transform's origin.
        /// </summary>
        public Vector2? Origin 
        { 
            get { return origin; }
            set
            {
                if (origin != value)
                {
                    originMatrixDirty = true;
                    origin = value;
                    if (Changed != null)
                        Changed(this, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the scale of this transform and the objects it contains.
        /// </summary>
        public Vector2? Scale 
        {
            get { return scale; }
            set
            {
                if (scale != value)
                {
                    scaleMatrixDirty = true;
                    scale = value;
                    if (Changed != null)
                        Changed(this, null);
                }
            }
        }

        /// <summary>
        /// Gets if the transform is transformed in any way (orientation, or non-default scale).
        /// </summary>
        public bool IsTransformed
        {
            get { return orientation != 0.0f || (scale.HasValue && scale.Value != Vector2.One); }
        }

        /// <summary>
        /// Fires when a transform is changed.
        /// </summary>
        public event EventHandler<EventArgs> Changed;

        /// <summary>
        /// Gets the transform's World matrix.
        /// </summary>
        public Matrix TransformationMatrix
        {
            get
            {
                UpdateMatrix();
                return transformationMatrix;
            }
        }

        /// <summary>
        /// Resets the transform back to default values.
        /// </summary>
        public void Clear()
        {
            // Changed is raised even when the values were already at their defaults.
            dirty = true;
            origin = null;
            originMatrixDirty = true;
            position = null;
            translationMatrixDirty = true;
            scale = null;
            scaleMatrixDirty = true;
            orientation = 0.0f;
            rotationMatrixDirty = true;
            if (Changed != null)
                Changed(this, null);
        }

        /// <summary>
        /// Creates a new transform with an initial position.
        /// </summary>
        /// <param name="position">Initial position.</param>
        public Transform2D(Vector2 position)
        {
            dirty = true;

            this.position = position;
            translationMatrixDirty = true;

            origin = null;
            originMatrixDirty = true;

            scale = null;
            scaleMatrixDirty = true;

            orientation = 0.0f;
            rotationMatrixDirty = true;

            transformationMatrix = Matrix.Identity;

            originMatrix = Matrix.Identity;
            scaleMatrix = Matrix.Identity;
            translationMatrix = Matrix.Identity;
            rotationMatrix = Matrix.Identity;
        }

        /// <summary>
        /// Creates a new transform with an initial position and orientation.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="orientation">Initial orientation.</param>
        public Transform2D(Vector2 position, float orientation)
            : this(position)
        {
            // Constructor chaining leaves rotationMatrixDirty set by the base constructor, so this
            // assignment needs no flag; the same holds for scale and origin below.
            this.orientation = orientation;
        }

        /// <summary>
        /// Creates a new transform with an initial position, orientation, and uniform scale.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="orientation">Initial orientation.</param>
        /// <param name="scale">Initial uniform scale value.</param>
        public Transform2D(Vector2 position, float orientation, float scale)
            :this(position, orientation)
        {
            this.scale = new Vector2(scale, scale);
        }

        /// <summary>
        /// Creates a new transform with an initial position, orientation, and non-uniform scale.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="orientation">Initial orientation.</param>
        /// <param name="scale">Initial non-uniform scale values.</param>
        public Transform2D(Vector2 position, float orientation, Vector2 scale)
            :this(position, orientation)
        {
            this.scale = scale;
        }

        /// <summary>
        /// Creates a new transform with an initial position, and origin.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="origin">Initial origin.</param>
        public Transform2D(Vector2 position, Vector2 origin)
            : this(position)
        {
            this.origin = origin;
        }

        /// <summary>
        /// Creates a new transform with an initial position, origin, and orientation.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="origin">Initial origin.</param>
        /// <param name="orientation">Initial orientation.</param>
        public Transform2D(Vector2 position, Vector2 origin, float orientation)
            : this(position, orientation)
        {
            this.origin = origin;
        }

        /// <summary>
        /// Creates a new transform with an initial position, origin, orientation, and uniform scale.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="origin">Initial origin.</param>
        /// <param name="orientation">Initial orientation.</param>
        /// <param name="scale">Initial uniform scale value.</param>
        public Transform2D(Vector2 position, Vector2 origin, float orientation, float scale)
            : this(position, orientation, scale)
        {
            this.origin = origin;
        }

        /// <summary>
        /// Creates a new transform with an initial position, origin, orientation, and non-uniform scale.
        /// </summary>
        /// <param name="position">Initial position.</param>
        /// <param name="origin">Initial origin.</param>
        /// <param name="orientation">Initial orientation.</param>
        /// <param name="scale">Initial non-uniform scale values.</param>
        public Transform2D(Vector2 position, Vector2 origin, float orientation, Vector2 scale)
            : this(position, orientation, scale)
        {
            this.origin = origin;
        }

        private void UpdateMatrix()
        {
            if (originMatrixDirty)
            {
                originMatrix = origin.HasValue ?
                    Matrix.CreateTranslation(new Vector3(-origin.Value, 0.0f)) : Matrix.Identity;
                originMatrixDirty = false;
                dirty = true;
            }

            if (scaleMatrixDirty)
            {
                scaleMatrix = scale.HasValue ?
                    Matrix.CreateScale(new Vector3(scale.Value, 0.0f)) : Matrix.Identity;
                scaleMatrixDirty = false;
                dirty = true;
            }

            if (translationMatrixDirty)
            {
                translationMatrix = position.HasValue ?
                    Matrix.CreateTranslation(new Vector3(position.Value, 0.0f)) : Matrix.Identity;
                translationMatrixDirty = false;
                dirty = true;
            }

            if (rotationMatrixDirty)
            {
                rotationMatrix = orientation != 0.0f ?
                    Matrix.CreateRotationZ(orientation) : Matrix.Identity;
                rotationMatrixDirty = false;
                dirty = true;
            }

            if (dirty)
            {
                // XNA uses row vectors, so the order applies left to right: origin shift, scale,
                // rotation, then translation. For origin (1,0), scale 2, no rotation, position
                // (5,5): point (1,0) goes to (0,0), stays (0,0), ends at (5,5).
                transformationMatrix = originMatrix * scaleMatrix * rotationMatrix *
                    translationMatrix;
                dirty = false;
            }
        }

        /// <summary>
        /// Returns true if this transform is equal to the specified transform
        /// </summary>
        /// <param name="other">Other transform to compare against</param>
        /// <returns>true if equal; false otherwise.</returns>
        public bool Equals(Transform2D other)
        {
            // Orientations count as equal only when they differ by less than float.Epsilon; other
            // must not be null.
            return origin.Equals(other.origin) &&
                Math.Abs(orientation - other.orientation) < float.Epsilon &&
                scale.Equals(other.scale) &&
                position.Equals(other.position);
        }
    }
}
