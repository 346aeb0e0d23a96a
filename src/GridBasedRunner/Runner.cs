/*
 * Moves a character through a chain of grid modules: each physics step advances the fraction
 * through the current depth cell and carries it into Coord.Z, switching to the next module at the
 * end of each one. Player input arrives in InputBuffer and is taken one item at a time, then sent
 * to jump, dash, slide or ability code. Height above the track comes from jump curves while their
 * frame counters are inside the curve, and from gravity otherwise, until Land snaps it to the
 * floor of the cell. PositionPlayerVisualTarget turns lane, row and height into a target pose on
 * the module spline, and ApplyDamping eases the transform toward it. FixedUpdate runs these steps
 * in a set order, and stops before the cooldown, curve and gravity steps while fly mode is on.
 */
namespace GridBasedRunner
{
	using System.Collections.Generic;
	using Framework;
	using Framework.Audio;
	using Framework.Cheat;
	using Framework.Core;
	using UnityEngine;
	using UnityEngine.Serialization;

	/// <summary>
	/// Slide shrinks this collider to half height and EndSlide restores it to 1×2×1, so the
	/// collider must be on the same object.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class Runner : MonoBehaviour
	{
		public event GenericEventHandler OnLanding;
		public event FloatEventHandler OnRun;
		public event SenderEventHandler OnShieldUpdated;

		/// <summary>
		/// Floor height of a cell that holds a volume in the pattern. HeightOffset is compared with
		/// it for landing, dashing and leaving the ground.
		/// </summary>
		private const float PlatformsHeight = 3.0f;
		/// <summary>
		/// Awake sets this and OnDestroy clears it, so each Runner that wakes replaces the previous
		/// one as Instance.
		/// </summary>
		private static Runner instance;

		public static BoxCollider BoxCol;
		public bool CanControl;
		public bool CanDblJump;
		public IntVector3 Coord;
		/// <summary>
		/// RunnerController adds an input only while fewer than two are pending, but Slide and
		/// FastFall enqueue Down here directly, without that limit.
		/// </summary>
		public Queue<GameInput> InputBuffer = new Queue<GameInput>();
		public Hero CurrentHero;
		public Module CurrentModule;
		public int CurrentModuleIndex;
		public AnimationCurve DblJumpCurve;
		public bool DebugJumpCurves;
		public float fastFallSpeed;
		public float FreeFromLanesPosition;
		public float Gravity;
		/// <summary>
		/// Height above the spline along the local up axis. PositionPlayerVisualTarget adds it on
		/// top of the Coord.Y rows.
		/// </summary>
		public float HeightOffset;
		public bool IsFlyModeOn;
		public AnimationCurve JumpCurve;
		public float JumpHeight = 3.1f;
		public AnimationCurve JumpCurveOverride;
		public Framework.Camera.CameraOverrider MainCameraOverrider;
		public GenericEventHandler OnChangeCell;
		public ObjectEventHandler OnCollect;
		public GenericEventHandler OnDash;
		public GenericEventHandler OnDblJump;
		public GenericEventHandler OnGetHit;
		public GenericEventHandler OnJump;
		public GenericEventHandler OnModuleFinished;
		public GenericEventHandler OnPassZ_Cell;
		public GenericEventHandler OnSliide;
		public GenericEventHandler OnStartRunning;
		public GenericEventHandler OnStopRunning;
		public GenericEventHandler OnStumble;
		public ObjectEventHandler OnUseAbililty;
		public ObjectEventHandler OnUsePower;
		[SerializeField]
		public float oriTargetSpeed;
		public float positionDamp = .025f;
		public bool PositionDamperIgnoreTimeScale;
		/// <summary>
		/// Fraction of the way through the current depth cell. Run keeps it in [0, 1).
		/// </summary>
		public float PositionInCell;
		public float RotationDamp = .15f;
		public RunnerController RunnerController;
		public Material ShieldSphereMat;
		public AnimationCurve SlidderCameraCurve;
		public float SlideDownCamVelocity;
		public DampedFloat Speed;

		public DampedFloat SliddeDownCamEffect = new DampedFloat();
		public SplineCoordinate[] SplineCoordinates;
		public Vector3 TargetPosition;
		public float TimeSinceSlidde;
		public bool UseJumpCurveOverride;
		public Transform VisualTransform;

		/// <summary>
		/// Seconds into DblJumpCurve. Large values such as 999 or 9990 put it past the last key, so
		/// the curve is inactive.
		/// </summary>
		private float DblJumpFrame;
		private float DblJumpStartHeight;
		[SerializeField]
		private bool haveShield;
		private float HeightVelocity;
		private bool InDoubleJump;
		private float InitialSpeed;
		private bool isFastFalling;
		private bool isOnGround;
		private bool isRunning = false;
		/// <summary>
		/// Seconds into JumpCurve or JumpCurveOverride. It follows the same past-the-end rule as
		/// DblJumpFrame.
		/// </summary>
		private float JumpFrame;
		private Vector3 LookDirection;
		private Vector3 LookDirectionTarget;
		private Vector3 LookDirectionVel;
		private Vector3 LookUpVector;
		private Vector3 LookUpVectorTarget;
		private Vector3 LookUpVectorVel;
		/// <summary>
		/// Base height that JumpCurve values are added to. It is taken from the floor at take-off
		/// and again at landing.
		/// </summary>
		private float OriginalJumpGroundHeight;
		private Vector3 PositionVel;
		[SerializeField, FormerlySerializedAs("SliddingCoolDown")]
		private Cooldown sliddingCoolDown;

		public static Runner Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// With a spline, returns the spline point at the runner's distance. Without a spline,
		/// returns only the depth coordinate, and with no module it returns the origin.
		/// </summary>
		public Vector3 CameraTarget
		{
			get
			{
				if (CurrentModule != null)
				{
					if (CurrentModule.Spline != null)
					{
						return CurrentModule.Spline.GetPosition(SplineSamplePos);
					}
					else
					{
						return new Vector3(0, 0, transform.position.z);
					}
				}

				return Vector3.zero;
			}
		}

		/// <summary>
		/// Returns a point one unit up in local space, lowered to 0.4 while sliding to match the
		/// shrunken collider.
		/// </summary>
		public Vector3 ChrCenter
		{
			get
			{
				Debug.DrawRay(transform.localToWorldMatrix.MultiplyPoint(Vector3.up), Vector3.up, Color.yellow);
				if (IsSlidding)
				{
					return transform.localToWorldMatrix.MultiplyPoint(Vector3.up * 0.4f);
				}
				else
				{
					return transform.localToWorldMatrix.MultiplyPoint(Vector3.up);
				}
			}
		}

		public IntVector2 CurrentCell
		{
			get { return new IntVector2(Coord.X, Coord.Y); }
		}

		public bool HaveShield
		{
			get { return haveShield; }
			set
			{
				haveShield = value;
				if (OnShieldUpdated != null)
				{
					OnShieldUpdated(this);
				}
			}
		}

		public float HeightVelocityValue
		{
			get { return HeightVelocity; }
		}

		public bool IsInvincible
		{
			get;
			set;
		}

		public bool IsOnGround
		{
			get { return isOnGround; }

			// Only real changes are passed to the costume, so setting the same value again does
			// nothing there.
			set
			{
				if ((value != isOnGround) && (CurrentHero != null) && (CurrentHero.CurrentCostume != null))
				{
					CurrentHero.CurrentCostume.SetOnGround(value);
				}

				isOnGround = value;
			}
		}

		public bool IsRunning
		{
			get { return isRunning; }
			set { isRunning = value; }
		}

		public bool IsSlidding
		{
			get
			{
				if ((CurrentHero != null && CurrentHero.CurrentCostume != null))
				{
					return CurrentHero.CurrentCostume.IsSliding();
				}

				return false;
			}
		}

		public bool IsUsingAbility
		{
			get { return isUsingAbility; }
		}

		/// <summary>
		/// Reading this has a side effect: it clears IsOnGround when HeightOffset is above the
		/// floor of the current cell. For example, standing at 3 on a platform and running into an
		/// empty cell gives 3 &gt; 0, so the runner leaves the ground and ApplyGravity starts
		/// pulling it down.
		/// </summary>
		public float MinHeightAtCurrentPos
		{
			get
			{
				var hasPlatform = CurrentModule.Pattern.isVolumeAtCoord(Coord);
				if (IsOnGround)
				{
					if (HeightOffset > (hasPlatform ? PlatformsHeight : 0))
					{
						IsOnGround = false;
					}
				}

				// A platform cell raises the floor to PlatformsHeight. Any other cell gives a floor of 0.
				return hasPlatform ? PlatformsHeight : 0;
			}
		}

		public Vector3 PositionOnSpline
		{
			get
			{
				if (CurrentModule.Spline != null)
				{
					return CurrentModule.Spline.GetPosition(SplineSamplePos);
				}
				else
				{
					return CurrentModule.transform.position + Vector3.forward * SplineSamplePos;
				}
			}
		}


		/// <summary>
		/// Distance along the module is (Coord.Z + PositionInCell) * GridSizeDepth. With Z 4,
		/// PositionInCell 0.5 and depth 2, it gives 9.
		/// </summary>
		public float SplineSamplePos
		{
			get
			{
				if (CurrentModule != null && CurrentModule.Pattern != null)
				{
					return Coord.Z * CurrentModule.Pattern.GridSizeDepth + PositionInCell * CurrentModule.Pattern.GridSizeDepth;
				}

				return 0.0f;
			}
		}

		/// <summary>
		/// Lanes run from 0 to 2, and lane 0 is the edge on this side. The move is blocked when the
		/// neighbouring lane at this depth holds a volume and the runner is below its top.
		/// </summary>
		private bool CanDashLeft
		{
			get
			{
				if (Coord.X == 0)
				{
					return false;
				}

				var hasPlatform = instance.CurrentModule.Pattern.isVolumeAtCoord(new IntVector3(Coord.X - 1, 0, Coord.Z));

				if (hasPlatform && HeightOffset < PlatformsHeight)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Works like CanDashLeft, with lane 2 as the edge.
		/// </summary>
		private bool CanDashRight
		{
			get
			{
				if (Coord.X == 2)
				{
					return false;
				}

				var hasPlatform = instance.CurrentModule.Pattern.isVolumeAtCoord(new IntVector3(Coord.X + 1, 0, Coord.Z));

				if (hasPlatform && HeightOffset < PlatformsHeight)
				{
					return false;
				}

				return true;
			}
		}

		private bool inRespawnInvincibility
		{
			get { return RespawnInvincibilityTimer > 0; }
		}

		/// <summary>
		/// A curve counts as active while its frame counter is below the time of its last key.
		/// </summary>
		private bool IsInDblJumpCurve
		{
			get { return DblJumpFrame < DblJumpCurve.keys[DblJumpCurve.keys.Length - 1].time; }
		}

		private bool IsInJumpCurve
		{
			get
			{
				if (UseJumpCurveOverride)
				{
					return JumpCurveOverride.keys[JumpCurveOverride.keys.Length - 1].time > JumpFrame;
				}
				else
				{
					return JumpCurve.keys[JumpCurve.keys.Length - 1].time > JumpFrame;
				}
			}
		}

		private bool IsInTheAir
		{
			// The 0.1 of slack stops tiny differences from the floor from counting as airborne.
			get { return HeightOffset > (MinHeightAtCurrentPos + 0.1f); }
		}

		/// <summary>
		/// True when any active skill is an Ability that is in use. ApplyGravity then holds the
		/// height still while in the air.
		/// </summary>
		private bool isUsingAbility
		{
			get
			{
				if (CurrentHero == null)
				{
					return false;
				}

				for (int i = 0; i < CurrentHero.ActiveSkillList.Count; i++)
				{
					Skill skill = CurrentHero.ActiveSkillList[i];
					if (skill is Ability && skill.IsInUse)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Update counts this down. Hit sets it to 1 after a real hit, and while it is above zero,
		/// further hits return early.
		/// </summary>
		private float RespawnInvincibilityTimer = -1;

		public static void Instanciate()
		{
			GameObject runnerPrefab = Resources.Load<GameObject>("Prefab/Runner");
			Object.Instantiate(runnerPrefab);
		}

		/// <summary>
		/// Takes one buffered input, in addition to the one taken in each FixedUpdate.
		/// </summary>
		public void AnimStateEnded()
		{
			ProcessInputBuffer();
		}

		/// <summary>
		/// Rewinds both curve counters to their start and sets HeightOffset to JumpCurve's first
		/// value, then recomputes the target at once.
		/// </summary>
		public void CancelJump()
		{
			DblJumpFrame = 0;
			JumpFrame = 0;
			HeightOffset = JumpCurve.Evaluate(JumpFrame);
			PositionPlayerVisualTarget();
		}

		[Cheat("GetPower", KeyCode.P, KeyCode.LeftAlt)]
		public void CheatPower()
		{
			Debug.Log("Cheated power");
			CurrentHero.CurrentPower.FillCooldown(999999);
		}

		public void Collect(Collectable collectable)
		{
			if (OnCollect != null)
			{
				OnCollect(this, collectable);
			}
		}

		/// <summary>
		/// The checks run in order. With no control or in fly mode the input is ignored; if the
		/// side is blocked the runner stumbles instead. Only then does the lane change, and the
		/// dash animation plays only on the ground and not while sliding.
		/// </summary>
		public void DashLeft()
		{
			if (!CanControl)
			{
				return;
			}

			if (IsFlyModeOn)
			{
				return;
			}

			if (!CanDashLeft)
			{
				Stumble();
				return;
			}

			AudioManager.Play(AudioTag.SFX_SWAP_LEFT, false);

			if (OnDash != null)
			{
				OnDash();
			}

			Coord += IntVector3.left;
			if (Coord.X < 0)
			{
				Coord.X = 0;
			}

			if (!IsSlidding && !IsInTheAir)
			{
				CurrentHero.CurrentCostume.PlayDashLeft();
			}
		}

		/// <summary>
		/// Same flow as DashLeft, toward lane 2.
		/// </summary>
		public void DashRight()
		{
			if (!CanControl)
			{
				return;
			}

			if (IsFlyModeOn)
			{
				return;
			}

			if (!CanDashRight)
			{
				Stumble();
				return;
			}

			AudioManager.Play(AudioTag.SFX_SWAP_RIGHT, false);

			if (OnDash != null)
			{
				OnDash();
			}

			Coord += IntVector3.right;

			if (Coord.X > 2)
			{
				Coord.X = 2;
			}

			if (!IsSlidding && !IsInTheAir)
			{
				CurrentHero.CurrentCostume.PlayDashRight();
			}
		}

		/// <summary>
		/// Leaving fly mode puts the runner back on row 0 of its lane.
		/// </summary>
		public void FlyModeOff()
		{
			IsFlyModeOn = false;
			MoveToCell(Coord.X, 0);
		}

		/// <summary>
		/// CancelJump runs first so no jump height carries into flight at row 15.
		/// </summary>
		public void FlyModeOn()
		{
			CancelJump();
			IsFlyModeOn = true;
			MoveToCell(Coord.X, 15);
		}

		public void GetSplineCoords()
		{
			if (CurrentModule != null)
			{
				SplineCoordinates = CurrentModule.Pattern.GetComponentsInChildren<SplineCoordinate>();
			}
		}

		/// <summary>
		/// Returns early in god mode, when the team is dead, during respawn invincibility or while
		/// invincible. A shield absorbs the hit. Otherwise the death animation for the blocking
		/// type plays, the boss's speed is zeroed along with the runner's, and the hero takes the
		/// hit with one second of invincibility.
		/// </summary>
		public void Hit(RunnerGPI runnerGpi, BlockingType blockingType, bool slowDown = true)
		{
			if (RunnerGameManager.Instance.UseGodMode || RunnerGameManager.Instance.UseGodMode)
			{
				return;
			}

			if (!RunnerGameManager.Instance.IsTeamAlive)
			{
				return;
			}

			if (inRespawnInvincibility)
			{
				Debug.Log("Hero is inRespawnInvincibility");
				return;
			}

			if (IsInvincible)
			{
				Debug.Log("Hero is invincible!!");
				return;
			}

			if (HaveShield)
			{
				AudioManager.Play(AudioTag.SFX_SHIELD_LOSS, false);
				HaveShield = false;
				OverridableCamera.Instance.FlashColor(Color.white, 3f);

				if (slowDown)
				{
					Speed.Velocity = 0;
					Speed.Value = 0;
				}

				if (runnerGpi != null)
				{
					//To avoid the player taking the hit several times on ghosts
					Destroy(runnerGpi.gameObject);
				}
			}
			else
			{
				if (Manager<FXManager>.Instance.playerHitFX != null)
				{
					Manager<FXManager>.Instance.playerHitFX.Spawn(gameObject);
				}

				if (blockingType == BlockingType.Leg)
				{
					CurrentHero.CurrentCostume.PlayDeathLegBlock();
				}
				else if (blockingType == BlockingType.Slam)
				{
					CurrentHero.CurrentCostume.PlayDeathBodyBlock();
				}

				if (slowDown)
				{
					Speed.Velocity = 0;
					Speed.Value = 0;
					if (IXSARIA.Boss.CurrentBoss != null)
					{
						IXSARIA.Boss.CurrentBoss.speed.Damping = Speed.Damping;
						IXSARIA.Boss.CurrentBoss.speed.Velocity = 0;
						IXSARIA.Boss.CurrentBoss.speed.Value = 0;
					}
				}

				if (OnGetHit != null)
				{
					OnGetHit();
				}

				if (runnerGpi != null)
				{
					//To avoid the player taking the hit several times on ghosts
					Destroy(runnerGpi.gameObject);
				}

				CurrentHero.GetHit(blockingType);
				SetRespawnInvincibilityTime(1);
			}
		}

		/// <summary>
		/// Launches from the ground only, using gravity instead of a curve. JumpFrame 999 ends the
		/// curve, and HeightVelocity becomes sqrt(Impulse * 0.0415 * -Gravity) per fixed step. With
		/// Impulse 5 and Gravity -20 that is sqrt(4.15), about 2.04. Gravity must be negative for a
		/// real root.
		/// </summary>
		public void JumpImpulse(float Impulse)
		{
			if (!CanControl)
			{
				return;
			}

			if (IsFlyModeOn)
			{
				return;
			}

			if (!IsOnGround)
			{
				return;
			}

			if (OnJump != null)
			{
				OnJump();
			}

			JumpCurveOverride = null;

			AudioManager.Play(AudioTag.SFX_JUMP, false);
			CurrentHero.CurrentCostume.animator.Play("TrampolineJump");

			JumpFrame = 999;
			HeightVelocity = Mathf.Sqrt(Impulse * 0.0415f * -Gravity);
			IsOnGround = false;
		}

		/// <summary>
		/// From the ground, starts JumpCurve at frame 0 on top of the current floor. In the air,
		/// allows one double jump until Land, as long as CanDblJump is set and the double-jump
		/// curve is not already running.
		/// </summary>
		public void JumpWithCurve()
		{
			if (!CanControl)
			{
				return;
			}

			if (IsFlyModeOn)
			{
				return;
			}

			if (IsOnGround)
			{
				OriginalJumpGroundHeight = MinHeightAtCurrentPos;

				if (OnJump != null)
				{
					OnJump();
				}

				Jump();

				JumpFrame = 0;
				HeightVelocity = 0;
				IsOnGround = false;
			}
			else if (!InDoubleJump && CanDblJump && !IsInDblJumpCurve)
			{
				if (OnDblJump != null)
				{
					OnDblJump();
				}

				DblJumpStartHeight = HeightOffset;

				AudioManager.Play(AudioTag.SFX_JUMP, false);
				CurrentHero.CurrentCostume.animator.Play("TrampolineJump");

				// Moving JumpFrame past the main curve hands the height to DblJumpCurve, which
				// starts from the current height.
				JumpFrame = 99;
				DblJumpFrame = 0;
				InDoubleJump = true;
			}
		}

		/// <summary>
		/// Changes lane and row but keeps the depth cell. OnChangeCell fires before Coord is
		/// updated.
		/// </summary>
		public void MoveToCell(IntVector2 coord)
		{
			if (OnChangeCell != null)
			{
				OnChangeCell();
			}

			Coord = new IntVector3(coord.X, coord.Y, Coord.Z);
		}

		public void MoveToCell(int X, int Y)
		{
			MoveToCell(new IntVector2(X, Y));
		}

		public void SetRespawnInvincibilityTime(float time)
		{
			RespawnInvincibilityTimer = time;
		}

		/// <summary>
		/// Works only on row 0. In the air the slide becomes a fast fall. On the ground it starts
		/// the slide cooldown, resets the camera dip timer and shrinks the collider to half height
		/// until the cooldown's OnReady calls EndSlide.
		/// </summary>
		public void Slide()
		{
			if (!CanControl)
			{
				return;
			}

			if (IsFlyModeOn)
			{
				return;
			}

			if (CurrentCell.Y != 0)
			{
				return;
			}

			// A fast fall already under way keeps its Down queued for the landing.
			if (isFastFalling)
			{
				InputBuffer.Enqueue(GameInput.Down);
				return;
			}

			AudioManager.Play(AudioTag.SFX_SLIDE, false);

			if (IsInTheAir)
			{
				FastFall();
			}
			else
			{
				if (OnSliide != null)
				{
					OnSliide();
				}

				sliddingCoolDown.Use();
				TimeSinceSlidde = 0;
				SliddeDownCamEffect.Velocity = SlideDownCamVelocity;

				if (CurrentHero != null && CurrentHero.CurrentCostume)
				{
					CurrentHero.CurrentCostume.PlaySlide();
				}

				BoxCol.center = Vector3.up * 0.5f;
				BoxCol.size = new Vector3(1f, 0.5f, 1f);
			}
		}

		/// <summary>
		/// The run animation plays only when changing from stopped, but OnStartRunning fires on
		/// every call.
		/// </summary>
		public void StartRunning()
		{
			if (!isRunning)
			{
				isRunning = true;
				CurrentHero.CurrentCostume.PlayRun();
			}

			if (OnStartRunning != null)
			{
				OnStartRunning();
			}
		}

		public void StopRunning()
		{
			if (isRunning)
			{
				isRunning = false;
				CurrentHero.CurrentCostume.PlayIdle();
			}

			if (OnStopRunning != null)
			{
				OnStopRunning();
			}
		}

		public void UsePower(Power power)
		{
			if (OnUsePower != null)
			{
				OnUsePower(this, power);
			}
		}

		/// <summary>
		/// LookRotation is skipped while either damped vector is zero, because it has no direction
		/// to build from.
		/// </summary>
		private void ApplyDamping()
		{
			if (PositionDamperIgnoreTimeScale)
			{
				this.transform.position = Vector3.SmoothDamp(this.transform.position, TargetPosition, ref PositionVel, positionDamp * Time.timeScale);
			}
			else
			{
				this.transform.position = Vector3.SmoothDamp(this.transform.position, TargetPosition, ref PositionVel, positionDamp);
			}
			LookDirection = Vector3.SmoothDamp(LookDirection, LookDirectionTarget, ref LookDirectionVel, RotationDamp);
			LookUpVector = Vector3.SmoothDamp(LookUpVector, LookUpVectorTarget, ref LookUpVectorVel, RotationDamp);

			if ((LookDirection != Vector3.zero) && (LookUpVector != Vector3.zero))
			{
				transform.rotation = Quaternion.LookRotation(LookDirection, LookUpVector);
			}

			Speed.ApplyDamping();
		}

		private void ApplyGravity()
		{
			if (DebugJumpCurves)
			{
				DataDebug.PushValue("Height", HeightOffset, 10f, Color.red);
				DataDebug.PushValue("1", 1, 10f, Color.white);
				DataDebug.PushValue("2", 2, 10f, Color.white);
				DataDebug.PushValue("3", 3, 10f, Color.white);
				DataDebug.PushValue("4", 4, 10f, Color.white);
			}

			// FastFalling
			if (isFastFalling)
			{
				HeightVelocity += Time.deltaTime * Gravity;
				HeightOffset += HeightVelocity;

				if (HeightOffset <= MinHeightAtCurrentPos && !IsOnGround && (HeightVelocity < 0))
				{
					Land();
				}

				return;
			}

			// While a jump curve controls the height, or an ability is in use in the air, gravity
			// does nothing this step.
			if (IsInJumpCurve || isUsingAbility && !IsOnGround)
			{
				return;
			}

			if (!IsOnGround)
			{
				HeightVelocity += Time.deltaTime * Gravity;
				HeightOffset += HeightVelocity;
			}
			else
			{
				// On the ground, height is snapped to a platform top; on a floor of 0 it is left
				// as it is.
				if (MinHeightAtCurrentPos > 0)
				{
					HeightOffset = MinHeightAtCurrentPos;
				}
			}

			// Landing needs a downward velocity, so a runner still rising through the floor level
			// is not landed.
			if (HeightOffset <= MinHeightAtCurrentPos && !IsOnGround && (HeightVelocity < 0))
			{
				Land();
			}
		}

		/// <summary>
		/// Velocity is zeroed while any curve runs, so gravity starts from rest when the curve
		/// ends. The double-jump curve is applied last and overrides the main curve.
		/// </summary>
		private void ApplyJumpCurve()
		{
			if (IsInJumpCurve || IsInDblJumpCurve)
			{
				ResetVelocity();
			}

			if (isFastFalling)
			{
				return;
			}

			if (IsInJumpCurve)
			{
				if (UseJumpCurveOverride)
				{
					HeightOffset = JumpCurveOverride.Evaluate(JumpFrame);
				}
				else
				{
					HeightOffset = OriginalJumpGroundHeight + JumpCurve.Evaluate(JumpFrame);
				}
			}

			if (IsInDblJumpCurve)
			{
				HeightOffset = DblJumpStartHeight + DblJumpCurve.Evaluate(DblJumpFrame);
			}
		}

		private void Awake()
		{
			instance = this;
			BoxCol = GetComponent<BoxCollider>();

			// Both counters start far past their curves so neither plays before the first jump.
			JumpFrame = 9990;
			DblJumpFrame = 9990;
			InitialSpeed = Speed.Target;
			VisualTransform = transform.Find("Visual");
			BoxCol = GetComponent<BoxCollider>();
		}

		private void EndSlide()
		{
			BoxCol.center = Vector3.up;
			BoxCol.size = new Vector3(1, 2, 1);
		}

		/// <summary>
		/// Falls at fastFallSpeed per step and ends both curves by setting their counters to 999.
		/// </summary>
		private void FastFall()
		{
			if (!CanControl)
			{
				return;
			}

			isFastFalling = true;
			HeightVelocity = -fastFallSpeed;

			DblJumpFrame = 999;
			JumpFrame = 999;

			// Queuing Down makes a slide start right after landing, because Slide keeps it queued
			// until the fast fall has landed.
			InputBuffer.Enqueue(GameInput.Down);
		}

		/// <summary>
		/// The order matters: counters, then damping toward the last step's target, then the
		/// forward run, one buffered input, the new target and the hero update. Fly mode stops
		/// before the cooldown, curves and gravity.
		/// </summary>
		private void FixedUpdate()
		{
			if (IsInDblJumpCurve)
			{
				DblJumpFrame += Time.fixedDeltaTime;
			}

			// The main jump counter pauses while the double-jump curve runs.
			if (!IsInDblJumpCurve && IsInJumpCurve)
			{
				JumpFrame += Time.fixedDeltaTime;
			}

			ApplyDamping();
			Run();
			ProcessInputBuffer();
			PositionPlayerVisualTarget();

			if (CurrentHero != null)
			{
				CurrentHero.Update();
			}

			if (IsFlyModeOn)
			{
				return;
			}

			sliddingCoolDown.Fill(Time.fixedDeltaTime);

			ApplyJumpCurve();
			ApplyGravity();

			if (!IsSlidding)
			{
				SliddeDownCamEffect.Damping = 0.5f;
			}
		}

		private void Jump()
		{
			AudioManager.Play(AudioTag.SFX_JUMP, false);

			if (CurrentHero != null && CurrentHero.CurrentCostume != null)
			{
				CurrentHero.CurrentCostume.PlayJump();
			}
		}

		/// <summary>
		/// Clears fast fall, double jump and velocity, and sets the floor as the base for the next
		/// jump.
		/// </summary>
		private void Land()
		{
			isFastFalling = false;
			IsOnGround = true;
			InDoubleJump = false;
			HeightVelocity = 0;
			OriginalJumpGroundHeight = MinHeightAtCurrentPos;
			HeightOffset = MinHeightAtCurrentPos;
			UseJumpCurveOverride = false;

			if ((isRunning) && (CurrentHero.CurrentCostume != null))
			{
				CurrentHero.CurrentCostume.PlayLand();
			}

			if (OnLanding != null)
			{
				OnLanding();
			}
		}

		private void OnDestroy()
		{
			instance = null;
			CurrentHero.Dispose();
		}

		/// <summary>
		/// Builds a frame from the spline: the orientation's X column gives the sideways axis, up
		/// is tangent × sideways, and both are then made orthogonal to the tangent again. Without a
		/// spline, the module's straight forward axis is used.
		/// </summary>
		private void PositionPlayerVisualTarget()
		{
			if (CurrentModule == null)
			{
				return;
			}

			Vector3 splinePosition = CurrentModule.transform.position + Vector3.forward * SplineSamplePos;
			Quaternion splineOrientation = Quaternion.identity;
			Vector3 tangeant = Vector3.forward;

			if (CurrentModule.Spline != null)
			{
				splinePosition = CurrentModule.Spline.GetPosition(SplineSamplePos);
				splineOrientation = CurrentModule.Spline.GetOrientation(SplineSamplePos);
				tangeant = CurrentModule.Spline.GetTangeant(SplineSamplePos);
			}

			Matrix4x4 matrix = Matrix4x4.TRS(splinePosition, splineOrientation, Vector3.one);
			Vector3 X = new Vector3(matrix.m00, matrix.m10, matrix.m20);
			Vector3 Y = X.normalized;
			Vector3 Z = Vector3.Cross(tangeant, X).normalized;
			Vector3 Tangeant = tangeant.normalized;

			Y = Vector3.Cross(Z, Tangeant).normalized;
			Tangeant = Vector3.Cross(Y, Z).normalized;

			// Centres the lanes on the spline. With Width / 2 equal to 1, lanes 0, 1 and 2 sit at
			// -1, 0 and +1 GridSizeWidth. Fly mode replaces this with FreeFromLanesPosition.
			Vector3 laneOffset = (Coord.X - CurrentModule.Pattern.Width / 2) * Y * CurrentModule.Pattern.GridSizeWidth;

			if (IsFlyModeOn)
			{
				laneOffset = FreeFromLanesPosition * Y;
			}

			Vector3 position = splinePosition + Coord.Y * Z * CurrentModule.Pattern.GridSizeHeight + HeightOffset * Z + laneOffset;
			Debug.DrawRay(position, Z);

			TargetPosition = position;
			LookDirectionTarget = Tangeant;
			LookUpVectorTarget = Z;
		}

		/// <summary>
		/// The input is dequeued before the control check, so inputs that arrive without control or
		/// with a dead team are discarded, not kept.
		/// </summary>
		private void ProcessInputBuffer()
		{
			if (InputBuffer.Count < 1)
			{
				return;
			}

			GameInput nextInput = InputBuffer.Dequeue();

			if (!CanControl || !RunnerGameManager.Instance.IsTeamAlive)
			{
				return;
			}

			if (nextInput == GameInput.Up)
			{
				JumpWithCurve();
			}
			else if (nextInput == GameInput.Right)
			{
				DashRight();
			}
			else if (nextInput == GameInput.Down)
			{
				Slide();
			}
			else if (nextInput == GameInput.Left)
			{
				DashLeft();
			}
			else if (nextInput == GameInput.Tap && CurrentHero.UseAbility())
			{
				if (OnUseAbililty != null)
				{
					OnUseAbililty(this, CurrentHero.CurrentAbility);
				}
			}
		}

		private void ResetVelocity()
		{
			HeightVelocity = 0;
		}

		/// <summary>
		/// This runs from FixedUpdate, so Time.deltaTime here is the fixed step. Each step fires
		/// OnRun with the distance covered.
		/// </summary>
		private void Run()
		{
			if (CurrentModule == null || CurrentModule.Pattern == null)
			{
				return;
			}

			if (!isRunning)
			{
				return;
			}

			if (OnRun != null)
			{
				OnRun(this, Speed.Value * Time.deltaTime);
			}

			// Past the module's length, the runner moves to CurrentModule.Next at depth 0. Start
			// subscribes GetSplineCoords to OnModuleFinished.
			if (SplineSamplePos >= CurrentModule.ModuleLength)
			{
				Coord.Z = 0;
				PositionInCell = 0.0f;
				CurrentModule = CurrentModule.Next;

				if (OnModuleFinished != null)
				{
					OnModuleFinished();
				}

				CurrentModuleIndex++;
			}

			if ((CurrentModule != null) && (CurrentModule.Pattern != null))
			{
				// Counts cells per step: speed 20, depth 2 and a 0.02 s step add 0.2 of a cell.
				PositionInCell += (Speed.Value / CurrentModule.Pattern.GridSizeDepth) * Time.deltaTime;

				float characterSpeed = (Speed.Value / CurrentModule.Pattern.GridSizeDepth) * Time.deltaTime;
				Shader.SetGlobalFloat("CharacterSpeed", characterSpeed);
			}

			if (PositionInCell < 1.0f)
			{
				return;
			}

			// The modulo keeps only the fraction, so at most one depth cell is entered per step.
			PositionInCell = PositionInCell % 1.0f;
			Coord.Z++;

			// Enter cells
			for (int y = 0; y < 4; y++)
			{
				IntVector3 Pos = new IntVector3(Coord.X, y, Coord.Z);
				RunnerGPI runnerGpi = CurrentModule.Pattern.GetGpiAtCoord(Pos);
				if (runnerGpi != null)
				{
					runnerGpi.Enter();
				}
			}

			if (OnPassZ_Cell != null)
			{
				OnPassZ_Cell();
			}
		}

		private void SliddeCameraOffset()
		{
			SliddeDownCamEffect.ApplyDamping();
			if (Framework.OverridableCamera.Instance.TotalOverrideCamera == null)
			{
				return;
			}

			// The dip is clamped at -2.5, so the camera never drops more than 2.5 units.
			Framework.OverridableCamera.Instance.TargetPositionTrackerOffset = Vector3.up * (Mathf.Max(SliddeDownCamEffect.Value, -2.5f));
			Framework.OverridableCamera.Instance.TargetAimTrackerOffset = Vector3.up * (Mathf.Max(SliddeDownCamEffect.Value, -2.5f));
		}

		private void Start()
		{
			// Saved so Update can restore the target speed after the O key override.
			oriTargetSpeed = Speed.Target;

			sliddingCoolDown.OnReady += EndSlide;
			OnModuleFinished += GetSplineCoords;
		}

		private void Stumble()
		{
			if (OnStumble != null)
			{
				OnStumble();
			}

			if (CurrentHero.CurrentCostume != null)
			{
				CurrentHero.CurrentCostume.PlayStumble();
			}
		}

		/// <summary>
		/// J gives an impulse jump of 5, P fills the power cooldown, holding O sets the target
		/// speed to 60, and H triggers a slam hit. Slide camera damping follows SlidderCameraCurve
		/// over the time since the last slide.
		/// </summary>
		private void Update()
		{
			SliddeCameraOffset();

			if (Input.GetKeyDown(KeyCode.J))
			{
				JumpImpulse(5);
			}

			if (Input.GetKey(KeyCode.P))
			{
				CheatPower();
			}

			if (Input.GetKey(KeyCode.O))
			{
				Speed.Target = 60;
			}
			else
			{
				Speed.Target = oriTargetSpeed;
			}

			if (Input.GetKeyDown(KeyCode.H))
			{
				Hit(null, BlockingType.Slam);
			}

			TimeSinceSlidde += Time.deltaTime;
			SliddeDownCamEffect.Damping = SlidderCameraCurve.Evaluate(TimeSinceSlidde);

			RespawnInvincibilityTimer -= Time.deltaTime * Time.timeScale;
		}
	}
}
