namespace Framework.Camera
{
    using UnityEngine;


    /// <summary>
    ///  Drift banker.
    /// </summary>
    [Descriptor(Name = "Drift Banker", Description = "Bank the camera by the side (Z) velocity of a target.")]
    [AddComponentMenu("")]
    public class CameraDriftBanker : CameraBanker
    {


        /// <summary>
        ///   Target of the banking
        /// </summary>
        [CreateDerived]
        [Inspect]
        public CameraTarget target;


        /// <summary>
        ///  Strength of the banking
        /// </summary>
        [Inspect]
        public float strength = 1.0f;


        /// <summary>
        ///  Angle limit
        /// </summary>
        [Inspect]
        public float angleLimit = 25.0f;


        /// <summary>
        ///  Previous position of the target
        /// </summary>
        Vector3 previousPosition;


        /// <summary>
        ///  Previous orientation of the target
        /// </summary>
        Quaternion previousOrientation;


        /// <summary>
        /// Init this instance.
        /// </summary>
        public override void Init()
        {

            if (target == null) previousPosition = Vector3.zero;
            else previousPosition = target.GetPosition();
        }


        /// <summary>
        ///  Process the modifier
        /// </summary>     
        public override CameraTransform Process(CameraTransform transform)
        {

            // Aprovecho para resolver nulos por si acaso
            if (target == null) return transform;

            Quaternion inv = Quaternion.Inverse(previousOrientation);
            Vector3 pos = target.GetPosition();

            // Motion since the last call, rotated into the target's previous local frame so x is
            // its sideways drift. It is previous minus current, so its sign is opposite to the
            // movement.
            Vector3 dif = inv * (previousPosition - pos);

            Vector3 offs = transform.rotation.eulerAngles;
            // The minus sign undoes that reversal. Moving 2 units along local x with strength 10
            // gives dif.x = -2 and a roll of 20 degrees; the default limit caps it at 25.
            float inc = Mathf.Clamp(-strength * dif.x, -angleLimit, angleLimit);

            // Pitch and yaw are kept, and any roll set earlier is replaced.
            transform.rotation = Quaternion.Euler(offs.x, offs.y, inc);

            // Stored only after use, so the next call measures a single step of movement.
            previousPosition = pos;
            previousOrientation = target.GetOrientation();

            // Update
            return transform;
        }

    }

}
