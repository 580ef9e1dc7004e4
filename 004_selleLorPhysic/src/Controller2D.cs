namespace selleLor.Physic
{
    /// <summary>
    /// The base of the controllers that PhysicSystem2D updates before each solve. A controller
    /// starts enabled.
    /// </summary>
    public abstract class Controller2D
    {
        private bool enabled;

        protected Controller2D()
        {
            Enabled = true;
        }

        /// <summary>
        /// Switching a controller on counts it in PhysicSystem2D's enabled controllers, so the
        /// updates run again.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value && !enabled)
                    PhysicSystem2D.Instance.enabledControllers++;
                enabled = value;
            }
        }

        public abstract void Update(selleLor.Physic.TwoD.TimeStep dt);
    }
}
