/*
 * Component that republishes Unity lifecycle messages and 3D and 2D trigger and collision messages
 * as public UnityEvents. Lifecycle events pass the component itself; physics events pass Unity's
 * collider or collision argument. Event types find these events by reflection from their field
 * names. The 2D messages arrive through private Unity message methods at the end, which forward to
 * protected methods so subclasses can reach them under separate names.
 */
using UnityEngine;

namespace NORLAFEN.Components.Events {
    public class MonoBehaviourEventInvoker : EventInvoker {
        /// <summary>
        /// The field names, minus the leading underscore, are the event names used for reflection
        /// lookup; renaming a field breaks that lookup.
        /// </summary>
        public MonoBehaviourInvokerEvent _OnStart = new MonoBehaviourInvokerEvent();
        public MonoBehaviourInvokerEvent _OnEnable = new MonoBehaviourInvokerEvent();
        public MonoBehaviourInvokerEvent _OnDisable = new MonoBehaviourInvokerEvent();
        public MonoBehaviourInvokerEvent _OnDestroy = new MonoBehaviourInvokerEvent();
        public ColliderInvokerEvent _OnTriggerEnter = new ColliderInvokerEvent();
        public ColliderInvokerEvent _OnTriggerStay = new ColliderInvokerEvent();
        public ColliderInvokerEvent _OnTriggerExit = new ColliderInvokerEvent();
        public CollisionInvokerEvent _OnCollisionEnter = new CollisionInvokerEvent();
        public CollisionInvokerEvent _OnCollisionStay = new CollisionInvokerEvent();
        public CollisionInvokerEvent _OnCollisionExit = new CollisionInvokerEvent();
        public Collider2DInvokerEvent _OnTrigger2DEnter = new Collider2DInvokerEvent();
        public Collider2DInvokerEvent _OnTrigger2DStay = new Collider2DInvokerEvent();
        public Collider2DInvokerEvent _OnTrigger2DExit = new Collider2DInvokerEvent();
        public Collision2DInvokerEvent _OnCollision2DEnter = new Collision2DInvokerEvent();
        public Collision2DInvokerEvent _OnCollision2DStay = new Collision2DInvokerEvent();
        public Collision2DInvokerEvent _OnCollision2DExit = new Collision2DInvokerEvent();

        /// <summary>
        /// The base call runs Initialize first, so IsInitialized is already true when _OnStart
        /// fires.
        /// </summary>
        public override void Start() {
            base.Start();
            _OnStart.Invoke(this);
        }

        /// <summary>
        /// Nothing needs setting up beyond marking the component initialized.
        /// </summary>
        protected override void Initialize() {
            if (!IsInitialized) {
                IsInitialized = true;
            }
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so this first fires while IsInitialized is still
        /// false.
        /// </summary>
        protected void OnEnable() {
            _OnEnable.Invoke(this);
        }

        protected void OnDisable() {
            _OnDisable.Invoke(this);
        }

        protected void OnDestroy() {
            _OnDestroy.Invoke(this);
        }

        /// <summary>
        /// Unity finds these private methods by their message names, so those names must not
        /// change.
        /// </summary>
        private void OnTriggerEnter(Collider collider) {
            _OnTriggerEnter.Invoke(collider);
        }
        private void OnTriggerStay(Collider collider) {
            _OnTriggerStay.Invoke(collider);
        }
        private void OnTriggerExit(Collider collider) {
            _OnTriggerExit.Invoke(collider);
        }

        private void OnCollisionEnter(Collision collision) {
            _OnCollisionEnter.Invoke(collision);
        }
        private void OnCollisionStay(Collision collision) {
            _OnCollisionStay.Invoke(collision);
        }
        private void OnCollisionExit(Collision collision) {
            _OnCollisionExit.Invoke(collision);
        }


        /// <summary>
        /// These names are not Unity message names, so Unity never calls them directly. The
        /// one-line forwarders below route OnTriggerEnter2D and the other 2D messages here.
        /// </summary>
        protected void OnTrigger2DEnter(Collider2D collider2D) {
            _OnTrigger2DEnter.Invoke(collider2D);
        }
        protected void OnTrigger2DStay(Collider2D collider2D) {
            _OnTrigger2DStay.Invoke(collider2D);
        }
        protected void OnTrigger2DExit(Collider2D collider2D) {
            _OnTrigger2DExit.Invoke(collider2D);
        }

        protected void OnCollision2DEnter(Collision2D collision2D) {
            _OnCollision2DEnter.Invoke(collision2D);
        }
        protected void OnCollision2DStay(Collision2D collision2D) {
            _OnCollision2DStay.Invoke(collision2D);
        }
        protected void OnCollision2DExit(Collision2D collision2D) {
            _OnCollision2DExit.Invoke(collision2D);
        }

        /// <summary>
        /// Unity calls these by its real 2D message names; each one only forwards.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collider2D) { OnTrigger2DEnter(collider2D); }
        private void OnTriggerStay2D(Collider2D collider2D) { OnTrigger2DStay(collider2D); }
        private void OnTriggerExit2D(Collider2D collider2D) { OnTrigger2DExit(collider2D); }
        private void OnCollisionEnter2D(Collision2D collision2D) { OnCollision2DEnter(collision2D); }
        private void OnCollisionStay2D(Collision2D collision2D) { OnCollision2DStay(collision2D); }
        private void OnCollisionExit2D(Collision2D collision2D) { OnCollision2DExit(collision2D); }
    }
}
