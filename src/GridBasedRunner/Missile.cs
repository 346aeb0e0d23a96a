/*
 * Moves a projectile along a chain of modules in grid coordinates and acts on the grid pieces it
 * passes. Each FixedUpdate, Move advances positionInCell by speed, rolls whole cells into coord.Z
 * and crosses to the next or previous module, raising OnChangeCell and OnChangeModule; Start wires
 * those events to ScanRows and GetSplineCoord. ScanRows checks the cached SplineCoordinate
 * children on the missile's row and, per category, attracts, collects, converts or destroys them,
 * and can remove the missile itself. Attracted collectables are kept in a list and collected once
 * close; DriveAI can switch lanes, and the drawn position follows a damped target.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using IXSARIA;
using Framework.Audio;

namespace GridBasedRunner
{
    /*
        The player spawns a missile and its trajectory describes the pickup behaviour. 

    */

    /*
        Missle class: 
            -Manages the flight of the missile and the spawn position of the attached GPI
            -Detects collectionbles and obstacles that touch its trajectory
            -Communicate with the player an AI transformation component to potientailly transform obstacles into collectibles
    */
	public class Missile : MonoBehaviour
    {
        /// <summary>
        /// What ScanRows does to a piece in range; each category has one mode field, and for
        /// obstacles only TurnToOtherGpi and Destroy have an effect.
        /// </summary>
        public enum MissileAction
        {
            Destroy,
            CollectInstant,
            Attract,
            TurnToOtherGpi
        }

        /// <summary>
        /// Raised by Move when the missile leaves the inside of a cell; Start subscribes ScanRows
        /// here.
        /// </summary>
        [HideInInspector]
        public GenericEventHandler OnChangeCell;
        /// <summary>
        /// Raised by Move after currentModule switches to Next or Previous; Start subscribes
        /// GetSplineCoord so the piece cache follows the module.
        /// </summary>
        [HideInInspector]
        public GenericEventHandler OnChangeModule;
        /// <summary>
        /// Raised by DriveAI after each lane change.
        /// </summary>
        [HideInInspector]
        public GenericEventHandler OnTurn;
        [SerializeField]
        AudioTag audioToPlayOnFire;
        [SerializeField]
        AudioTag audioToPlayOnConvert;
        [SerializeField]
        AudioTag audioToPlayOnDestroy;
        /// <summary>
        /// Forward speed in spline distance per second; negative values move the missile backwards
        /// through cells and modules.
        /// </summary>
        [SerializeField]
        public DampedFloat speed;
        /// <summary>
        /// Grid cell: X is the lane, Y the row height and Z the cell index within the current
        /// module's pattern.
        /// </summary>
        [SerializeField]
        IntVector3 coord;

        /// <summary>
        /// When set, FixedUpdate zeroes height before each Move, so only coord.Y lifts the missile.
        /// </summary>
        public bool ForceOnGround = false;

        /// <summary>
        /// Largest lane gap |coord.X - Binormal| at which ordinary collectables that allow ability
        /// collection are collected.
        /// </summary>
        public int ActDistance;
        [Space, Header("BigToken")]
        public bool ActOnBigToken;
        /// <summary>
        /// Lane range for big tokens, used only when ActOnBigToken is set.
        /// </summary>
        public int ActDistanceBigToken;
        public MissileAction BigTokenActionMode;

        [Header("Obstacles")]
        [Space]
        public bool ActOnObstacles;
        /// <summary>
        /// Lane range for obstacles; DestroyedByObstacles and the obstacle count also apply only
        /// inside it.
        /// </summary>
        public int ActDistanceObstacles;
        /// <summary>
        /// Prefab that replaces a piece whenever an action mode is TurnToOtherGpi.
        /// </summary>
        public RunnerGPI ChangeTo;
        /// <summary>
        /// Totals that remove the missile once reached; 0 disables that check. The counts build up
        /// over the missile's life, across rows.
        /// </summary>
        public int NumCollectToDestroy;
        public int NumObstacleToDestroy;
        public bool DestroyedByObstacles;
        public bool DestroyeOthersOnSameLaneOnly;
        public MissileAction ObstacleActionMode;

       
        [Header("Token")]
        [Space]
        public bool ActOnToken;
        public int ActDistanceToken;
        public MissileAction TokenActionMode;

        /// <summary>
        /// Damped drawn position: PositionVisualTarget sets its Target, FixedUpdate damps it, and
        /// the transform takes its Value.
        /// </summary>
        [Space(50)]
        public DampedVector3 pos;

        [SerializeField]
        Module currentModule;
        public Module CurrentModule
        {
            get
            {
                return currentModule;
            }
            set
            {
                currentModule = value;
            }
        }
        [Space]
        public bool DriveAi = false;
        [SerializeField]
        float freeModePos;
        [SerializeField]
        float height;
        /// <summary>
        /// When true, PositionVisualTarget places the missile sideways by freeModePos instead of by
        /// coord.X.
        /// </summary>
        [SerializeField]
        bool isFreeMode;
        [Space]
        public RunnerGPI SpawnedGpiOnDestroy;
        /// <summary>
        /// Progress through the current cell, brought back into the 0 to 1 range by Move on each
        /// step.
        /// </summary>
        [SerializeField]
        float positionInCell;
        /// <summary>
        /// Grid pieces of the current module's pattern, filled by GetSplineCoord; ScanRows reads
        /// only this cache.
        /// </summary>
        [HideInInspector]
        public SplineCoordinate[] SplineCoordinates;
        /// <summary>
        /// Running totals compared against NumCollectToDestroy and NumObstacleToDestroy.
        /// </summary>
        int NumCollected = 0;
        int NumDestroyed = 0;
        /// <summary>
        /// Collectables given an Attractor; Collect checks them on each physics step.
        /// </summary>
        List<Collectable> attracted = new List<Collectable>(); 

        public IntVector3 Coord
        {
            get
            {
                return coord;
            }
            set
            {
                coord = value;
            }
        }
  
        public float FreeModePos
        {
            get
            {
                return freeModePos;
            }
            set
            {
                freeModePos = value;
            }
        }
        public float Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }
        public bool IsFreeMode
        {
            get
            {
                return isFreeMode;
            }
            set
            {
                isFreeMode = value;
            }
        }
        public DampedVector3 Pos
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }
        public float PositionInCell
        {
            get
            {
                return positionInCell;
            }
            set
            {
                positionInCell = value;
            }
        }
        /// <summary>
        /// Distance along the module's spline: whole cells plus the fraction of the current one,
        /// both times the cell depth. Example: coord.Z 3, positionInCell 0.5 and GridSizeDepth 2
        /// give 3*2 + 0.5*2 = 7. Without a module or pattern it is 0.
        /// </summary>
        public float SplineSamplePos
        {
            get
            {
                if(currentModule!= null && currentModule.Pattern != null)
                {
                    return (coord.Z * currentModule.Pattern.GridSizeDepth) + (positionInCell * currentModule.Pattern.GridSizeDepth);
                }
                return 0;
            }
        }

        /// <summary>
        /// Needs currentModule; called from Start and on every module change so ScanRows sees the
        /// pieces of the module the missile is in.
        /// </summary>
        public void GetSplineCoord()
        {
            if(currentModule != null)
                SplineCoordinates = currentModule.Pattern.GetComponentsInChildren<SplineCoordinate>();
        }

        /// <summary>
        /// Acts only when a piece sits in the cell directly ahead in the current lane; it then
        /// moves to a neighbouring lane among lanes 0 to 2.
        /// </summary>
        protected virtual void DriveAI()
        {
            if (!DriveAi)
                return;
            if (CurrentModule == null)
                return;
                
            bool hasColumnAtZplus1 = CurrentModule.Pattern.GetGpiAtCoord(Coord + IntVector3.forward) != null;
            if (!hasColumnAtZplus1)
                return;

            int heightCurrent = Coord.Y;
            int distanceCurrent = Coord.Z;
            // Lanes 0 and 2 always step to the middle lane 1.
            if(Coord.X == 0)
            {
                Coord = new IntVector3(1, heightCurrent, distanceCurrent);
                if (OnTurn != null)
                    OnTurn();
                return;
            }
            else if(Coord.X == 1)
            {
                // From the middle, prefer lane 0 when the cell ahead offset by IntVector3.left is
                // empty, otherwise take lane 2.
                if(CurrentModule.Pattern.GetGpiAtCoord(Coord + IntVector3.forward + IntVector3.left) == null)
                {
                    Coord = new IntVector3(0, heightCurrent, distanceCurrent);
                    if (OnTurn != null)
                        OnTurn();
                    return;
                }
                else
                {
                    Coord = new IntVector3(2, heightCurrent, distanceCurrent);
                    if (OnTurn != null)
                        OnTurn();
                    return;
                }

               
              
                
            }
            else if(Coord.X == 2)
            {
                Coord = new IntVector3(1, heightCurrent, distanceCurrent);
                if (OnTurn != null)
                    OnTurn();
                return;
            }
           
            
                                  
        }

        /// <summary>
        /// Order matters: Move sets the new target and places the transform, Collect then measures
        /// distance from that transform, and DriveAI changes lanes only after any scan that Move
        /// triggered.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (ForceOnGround)
                height = 0;

            Move();

            pos.ApplyDamping();
            speed.ApplyDamping();
            Collect();

            DriveAI();
        }
        /// <summary>
        /// Runs on every cell change. Each cached piece on the missile's Z row is judged by its
        /// lane gap to the missile and handled by type: tokens, big tokens, other collectables and
        /// obstacles each have their own range and handling.
        /// </summary>
        protected virtual void ScanRows()
        {
          
            for (int i = 0; i < SplineCoordinates.Length; i++)
            {
                SplineCoordinate spl = SplineCoordinates[i];
                IntVector3 rightSideCoord;
                rightSideCoord = new IntVector3();
                rightSideCoord.X = spl.Binormal;
                rightSideCoord.Y = spl.Height;
                rightSideCoord.Z = spl.Distance;


                if (spl == null)
                    continue;
                Collectable collectable = spl.gameObject.GetComponent<Collectable>();
                Obstacle obstacle = spl.gameObject.GetComponent<Obstacle>();

                bool onSameRow = spl.Distance == coord.Z;

                // Lane gap used by every range check below; e.g. the missile in lane 1 and a piece
                // in lane 3 give 2.
                int HorizontalDistanceTocol = Mathf.Abs(Coord.X - rightSideCoord.X);

                if(!onSameRow)
                {
                    continue;
                }

               

                bool objectIsCollectable = collectable != null;
                bool objectIsObstacle = obstacle != null;

                bool destroySpl = false;


              
                if(objectIsCollectable)
                {
                    bool isToken = collectable is Token;
                    bool isBigToken = isToken && (collectable as Token).IsBigToken;

                    // Big tokens are excluded here so that they get only BigTokenActionMode.
                    if(isToken && this.ActOnToken && !isBigToken && HorizontalDistanceTocol <= ActDistanceToken)
                    {
                        switch (this.TokenActionMode)
                        {
                            case MissileAction.Attract:
                                AttractCollectable(spl, collectable);
                                break;
                            case MissileAction.CollectInstant:
                                    collectable.Collect();
                                break;
                            case MissileAction.TurnToOtherGpi:
                                    ChangeToOtherGpi(spl, this.ChangeTo);
                                break;
                            case MissileAction.Destroy:
                                    destroySpl = true;
                                break;

                        }
                    }

                    if(isBigToken && this.ActOnBigToken && HorizontalDistanceTocol <= ActDistanceBigToken)
                    {

                        switch (this.BigTokenActionMode)
                        {
                            case MissileAction.Attract:
                                AttractCollectable(spl, collectable);
                                break;
                            case MissileAction.CollectInstant:
                                collectable.Collect();
                                break;
                            case MissileAction.TurnToOtherGpi:
                                ChangeToOtherGpi(spl, this.ChangeTo);
                                break;
                            case MissileAction.Destroy:
                                destroySpl = true;
                                break;

                        }
                    }

                    // Plain collectables have no mode; they are collected directly.
                    if(!isToken && !isBigToken && HorizontalDistanceTocol <= ActDistance && collectable.CanBeCollectedByAbility)
                    {
                        collectable.Collect();
                       
                    }

                    // Counts every collectable on the row, whether it was acted on or not.
                    NumCollected++;
                }

                if (objectIsObstacle && ActOnObstacles && HorizontalDistanceTocol <= ActDistanceObstacles )
                {
                  
                  
                    // Unity destroys the object at the end of the frame, so the rest of this scan
                    // still runs.
                    if(DestroyedByObstacles)
                    {
                        Destroy(this.gameObject);
                    }

                    switch(ObstacleActionMode)
                    {
                        case MissileAction.TurnToOtherGpi:
                            ChangeToOtherGpi(spl, this.ChangeTo);
                            break;
                        case MissileAction.Destroy:
                            AudioManager.Play(audioToPlayOnDestroy);
                            destroySpl = true;
                            break;

                    }
                    // Only obstacles in range add to the count.
                    NumDestroyed++;
                }

                // E.g. with NumCollectToDestroy 3, the third collectable counted triggers removal;
                // with both thresholds at 0 the missile never removes itself this way.
                bool deleteMissile = (NumCollected >= NumCollectToDestroy  && NumCollectToDestroy != 0) || (NumDestroyed >= NumObstacleToDestroy && NumObstacleToDestroy != 0);

                if(deleteMissile)
                {
                    // The replacement is placed at the piece that triggered removal, and that
                    // piece is then removed from the pattern.
                    if(SpawnedGpiOnDestroy != null) ChangeToOtherGpi(spl, SpawnedGpiOnDestroy);

                    spl.pattern.RemoveGpi(spl.IntVector3);

                    Destroy(this.gameObject);
                }

                // Pieces marked by a Destroy mode leave both the pattern and the scene.
                if (destroySpl)
                {
                    spl.pattern.RemoveGpi(spl.IntVector3);
                    Destroy(spl.gameObject);
                }

                // A missile that has removed itself acts on nothing further on the row.
                if (deleteMissile)
                    break;
                          

            }

           
            
        }
        /// <summary>
        /// Subscribing here means the first ScanRows happens on the first cell change, not at
        /// spawn. GetSplineCoord needs currentModule already set, so subclasses that assign it
        /// later must call it again.
        /// </summary>
        protected virtual void Start()
        {
            GetSplineCoord();
            OnChangeCell += ScanRows;
            OnChangeModule += GetSplineCoord;
            AudioManager.Play(audioToPlayOnFire);
        }




        /// <summary>
        /// Gives the piece an Attractor aimed at this missile, starting from the piece's own
        /// position with damping 0.025, and records the collectable so Collect can pick it up once
        /// it is close.
        /// </summary>
        void AttractCollectable(SplineCoordinate splCoord, Collectable collectable)
        {
            Attractor attractor =  splCoord.gameObject.AddComponent<Attractor>();
            attractor.Target = this.transform;
            attractor.Pos.Damping = 0.025f;
            attractor.Pos.Value = splCoord.transform.position;
            attractor.Pos.Target = attractor.Target.position;
            attracted.Add(collectable);
          
        }

        /// <summary>
        /// Swaps a piece for an instance of runnerGPI: the copy gets the same grid coordinate (a
        /// SplineCoordinate is added if the prefab has none), the same world position under the
        /// current pattern and a PosAndScaleAnim, then the old object is destroyed. The copy is not
        /// in SplineCoordinates until GetSplineCoord runs again.
        /// </summary>
        void ChangeToOtherGpi(SplineCoordinate splCoord, RunnerGPI runnerGPI)
        {
            AudioManager.Play(audioToPlayOnConvert);

            GameObject instance = Instantiate(runnerGPI.gameObject);
            SplineCoordinate instSplCoord = instance.GetComponent<SplineCoordinate>();
            
            if(instSplCoord == null)
            {
                instSplCoord = instance.AddComponent<SplineCoordinate>();
            }
            instSplCoord.Binormal = splCoord.Binormal;
            instSplCoord.Height = splCoord.Height;
            instSplCoord.Distance = splCoord.Distance;


            instance.transform.parent = currentModule.Pattern.transform;
            instance.transform.position = splCoord.transform.position;
            instance.AddComponent<PosAndScaleAnim>();

            Destroy(splCoord.gameObject);
        }
        /// <summary>
        /// Drops destroyed entries, which Unity reports as null, then collects any attracted piece
        /// within 2 world units of the missile.
        /// </summary>
        void Collect()
        {
        
            
            for (int i = 0; i < attracted.Count; i++)
            {
                if (attracted[i] == null)
                {
                    attracted.Remove(attracted[i]);
                }

            }


            for (int i = 0; i < attracted.Count; i++ )
            {
                if (attracted[i] == null)
                    continue;
                if((attracted[i].transform.position - this.transform.position).magnitude < 2.0f)
                {
                    attracted[i].Collect();
                }
            }
            

        }
        /// <summary>
        /// Advances along the track. Module boundaries are handled first using the last step's
        /// position, then positionInCell grows by speed over cell depth; e.g. speed 10, depth 2 and
        /// a 0.02 s step add 0.1.
        /// </summary>
        void Move()
        {
            if (currentModule == null || currentModule.Pattern == null)
                return;
           
            // Past the module end: restart at cell 0 of Next. Next may be null, and then the
            // checks below, which need a module, stop further movement.
            if (SplineSamplePos >= currentModule.ModuleLength)
            {
                coord. Z = 0;
                positionInCell = 0;
                currentModule = currentModule.Next;
                if(OnChangeModule!= null)
                    OnChangeModule();
            }
            // Before the module start: enter the last cell of Previous at its far edge.
            if(SplineSamplePos < 0)
            {
                positionInCell = 1;
                currentModule = currentModule.Previous;
                if (currentModule != null)
                    coord.Z = currentModule.Pattern.Length -1;
                if (OnChangeModule != null)
                    OnChangeModule();
            }

            if (currentModule != null && currentModule.Pattern != null)
                positionInCell += (speed.Value / currentModule.Pattern.GridSizeDepth) * Time.deltaTime;

            PositionVisualTarget();

            // Still inside the cell, so no cell change and OnChangeCell is not raised.
            if (positionInCell < 1 && positionInCell > 0)
                return;

            // Carry the overshoot into the next cell, e.g. 1.2 becomes 0.2 and coord.Z goes up by
            // one.
            if (positionInCell > 1.0f)
            {
                positionInCell = positionInCell % 1;
                coord.Z+= 1;

            }
            else if (positionInCell < 0.0f)
            {
                // Mirror the undershoot into the previous cell's far end, e.g. -0.3 becomes 0.3,
                // then 0.7, and coord.Z goes down by one.
                positionInCell *= -1;
                positionInCell = positionInCell % 1;
                positionInCell = 1 - positionInCell;
                coord.Z -= 1;
            }


            // Also reached when positionInCell is exactly 0 or 1, where neither branch changes
            // coord.Z.
            if (OnChangeCell != null)
                OnChangeCell();
        }
        /// <summary>
        /// Turns the grid coordinate into a world target. Without a spline the track runs straight
        /// along world forward from the module's position; with one, position, orientation and
        /// tangent are sampled at SplineSamplePos.
        /// </summary>
        void PositionVisualTarget()
        {
            if (currentModule == null)
                return;

            Vector3 splinePos = currentModule.transform.position + (this.SplineSamplePos * Vector3.forward);
            Quaternion splineRot = Quaternion.identity;
            Vector3 rotation = Vector3.forward;
            if (currentModule.Spline != null)
            {
                splinePos = currentModule.Spline.GetPosition(SplineSamplePos);
                splineRot = currentModule.Spline.GetOrientation(SplineSamplePos);
                rotation = currentModule.Spline.GetTangeant(SplineSamplePos);
            }
            Matrix4x4 splineMatrix = Matrix4x4.TRS(splinePos, splineRot, Vector3.one);
            // Builds an orthonormal frame: the rotation's local X axis gives the binormal,
            // crossing tangent and binormal gives up, and right and forward are derived again so
            // that all three are perpendicular.
            Vector3 binormalVector = new Vector3(splineMatrix.m00, splineMatrix.m10, splineMatrix.m20);
            Vector3 right = binormalVector.normalized;
            Vector3 up = Vector3.Cross(rotation, binormalVector).normalized;
            Vector3 forward = rotation.normalized;
            right = Vector3.Cross(up, forward).normalized;
            forward = Vector3.Cross(right, up).normalized;

            // Lanes are centred on the spline: with Width 4, lane 0 sits two lane widths along
            // -right from the spline.
            Vector3 horizontalMovement = (coord.X - (currentModule.Pattern.Width / 2)) * right * currentModule.Pattern.GridSizeWidth;
            if (isFreeMode)
            {
                horizontalMovement = this.freeModePos * right;
            }
            Vector3 verticalMovement = coord.Y * up * currentModule.Pattern.GridSizeHeight;
            // height adds a free offset along up on top of the row height.
            pos.Target = splinePos + verticalMovement + height * up + horizontalMovement;
            // The transform shows the damped value, so it trails the target set just above.
            transform.position = Pos.Value;
        }
    }
}
