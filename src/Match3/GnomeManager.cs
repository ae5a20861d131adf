/*
 * Tracks gnomes and the ice obstacles covering their squares, keeping ice models and their spawned
 * views in two position-keyed dictionaries that are filled separately. Ice models are created
 * first; InitLevel then spawns the gnome objects and one ice object for each position that has a
 * model. DecreaseIceDurability weakens ice or animates it away. CheckGnomes frees every gnome
 * whose template squares carry no ice model: it triggers those squares, hands the gnome object to
 * TargetManager for a tween and stops tracking it. Clear despawns the objects still tracked and
 * empties all three dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
    public class GnomeManager : MonoBehaviour {

        public static GnomeManager Instance;

        public Sprite gnomeSprite;
        public Transform gnomeRoot;
        public GameObject gnomePrefab;
        public GameObject icePrefab;

        /// <summary>
        /// Keyed by model; a gnome stays here until CheckGnomes frees it.
        /// </summary>
        private Dictionary<GnomeModel, GameObject> gnomes = new Dictionary<GnomeModel, GameObject>();
        private Dictionary<SquarePosition, ObstacleModel> iceObstacleModels = new Dictionary<SquarePosition, ObstacleModel>();
        private Dictionary<SquarePosition, ObstacleController> iceObstacleObjects = new Dictionary<SquarePosition, ObstacleController>();

        private void Awake() {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel) {
            foreach(GnomeModel gnomeModel in levelModel.gnomes) {
                CreateGnome(gnomeModel.basePosition, gnomeModel.type);
            }
            foreach(SquareModel squareModel in levelModel.squares.Values) {
                CreateIceObstacleObjectsFromModel(squareModel.pos);
            }
        }

        public void CreateIceObstacleModel(SquareModel square, ObstacleType obstacleType) {
            ObstacleModel iceObstacle = ObstacleModelFactory.Create(obstacleType, square.pos);
            // Dictionary.Add throws if the position already has ice, so each position holds at
            // most one ice model.
            iceObstacleModels.Add(square.pos, iceObstacle);
            LimitManager.Instance.AddToCounter(square, obstacleType);
        }

        public void CreateIceObstacleObjectsFromModel(SquarePosition position) {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            // Spawns only where a model exists and no object does yet, so calling again for the
            // same position spawns nothing more.
            if(iceObstacleModels.ContainsKey(position) && !iceObstacleObjects.ContainsKey(position)) {
                GameObject iceInObj = TrashMan.spawn(icePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
                iceInObj.transform.SetParent(gnomeRoot);
                ObstacleController iceInObjController = iceInObj.GetComponent<ObstacleController>();
                iceInObjController.SetModel(iceObstacleModels[position]);
                iceInObjController.UpdateView();
                iceObstacleObjects.Add(position, iceInObjController);
            }
        }

        public void CreateGnome(SquarePosition position, GnomeType gnomeType) {
            if(gnomeType == GnomeType.None) return;
            GnomeModel gnomeModel = GnomeModelFactory.Create(position, gnomeType);
            GameObject gnomeObj = TrashMan.spawn(gnomePrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            gnomeObj.transform.SetParent(gnomeRoot);
            gnomeObj.transform.localRotation = Quaternion.identity;
            gnomeObj.transform.localScale = Vector3.one;
            gnomeObj.GetComponent<GnomeController>().SetModel(gnomeModel);
            gnomes.Add(gnomeModel, gnomeObj);
        }

        /// <summary>
        /// Freed gnomes are collected first and removed afterwards, because removing keys while
        /// enumerating a Dictionary throws.
        /// </summary>
        public void CheckGnomes() {
            List<GnomeModel> toRemove = new List<GnomeModel>();
            foreach(GnomeModel gnomeModel in gnomes.Keys) {
                bool isJammed = false;
                // A gnome counts as jammed if any one of its template positions still has an ice
                // model.
                foreach(SquarePosition templatePosition in gnomeModel.templatePositions) {
                    if(GetIceObstacle(templatePosition) != null) {
                        isJammed = true;
                    }
                }
                if(!isJammed) {
                    toRemove.Add(gnomeModel);
                }
            }
            foreach(GnomeModel model in toRemove) {
                foreach(SquarePosition pos in model.templatePositions) {
                    // Power-up squares under the gnome are skipped; the rest are triggered with
                    // the source name GnomeRemove.
                    if(!PowerUpManager.Instance.IsPowerUp(pos)) {
                        PowerUpManager.Instance.TriggerByPowerUp(pos, "GnomeRemove", true);
                    }
                }
                // The gnome object goes to the tween and is not despawned here, so Clear will no
                // longer despawn it.
                TargetManager.Instance.CreateGnomeTween(gnomes[model]);
                gnomes.Remove(model);
            }
        }

        /// <summary>
        /// Linear scan over every tracked gnome's template positions, compared with Equals.
        /// </summary>
        public bool ContainsGnome(SquarePosition position) {
            foreach(GnomeModel gnomeModel in gnomes.Keys) {
                foreach(SquarePosition templatePosition in gnomeModel.templatePositions) {
                    if(templatePosition.Equals(position)) return true;
                }
            }
            return false;
        }

        public ObstacleModel GetIceObstacle(SquarePosition position) {
            if(iceObstacleModels.ContainsKey(position))
                return iceObstacleModels[position];
            return null;
        }

        /// <summary>
        /// Both Remove methods only forget the dictionary entry; they neither despawn objects nor
        /// touch counters.
        /// </summary>
        public void RemoveIceObstacle(SquarePosition position) {
            if(iceObstacleModels.ContainsKey(position)) {
                iceObstacleModels.Remove(position);
            }
        }

        public GameObject GetIceObstacleObject(SquarePosition position) {
            if(iceObstacleObjects.ContainsKey(position))
                return iceObstacleObjects[position].gameObject;
            return null;
        }

        public void RemoveIceObstacleObject(SquarePosition position) {
            if(iceObstacleObjects.ContainsKey(position)) {
                iceObstacleObjects.Remove(position);
            }
        }

        /// <summary>
        /// Swaps in the new model only when the stored model's decreasedType equals the new model's
        /// type.
        /// </summary>
        private void ReplaceObstacle(SquarePosition position, ObstacleModel newObstacleModel) {
            if(iceObstacleModels.ContainsKey(position)) {
                if(iceObstacleModels[position].decreasedType == newObstacleModel.type) {
                    iceObstacleModels[position] = newObstacleModel;
                }
            }
        }

        /// <summary>
        /// Returns true when the ice accepts the hit, either from one of its own trigger sources or
        /// from a hammer regardless of source. At durability 1 the ice is animated away and
        /// uncounted. Otherwise a model of decreasedType replaces it, the limit counters swap
        /// types, and the view animates before taking the new model.
        /// </summary>
        public bool DecreaseIceDurability(SquarePosition position, TriggerSource source) {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            ObstacleModel obstacle = GetIceObstacle(position);
            if(obstacle != null) {
                if(obstacle.CheckTriggerSource(source) || source == TriggerSource.Hammer) {
                    if(obstacle.durability == 1) {
                        RemoveObstacle(position);
                    }
                    else {
                        //Model count
                        ObstacleModel newIceObstacle = ObstacleModelFactory.Create(obstacle.decreasedType, position);
                        LimitManager.Instance.DeleteFromCounter(obstacle.type);
                        LimitManager.Instance.AddToCounter(square, newIceObstacle.type);
                        //View
                        iceObstacleObjects[position].AnimateDecrease(position);
                        //Model
                        iceObstacleModels[position] = newIceObstacle;
                        iceObstacleObjects[position].SetModel(newIceObstacle);
                        //Replace
                        ReplaceObstacle(position, newIceObstacle);
                    }
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Animates the ice object and removes its type from the counter, but keeps both dictionary
        /// entries; RemoveIceObstacle and RemoveIceObstacleObject remove those.
        /// </summary>
        public void RemoveObstacle(SquarePosition position) { //if has ice
            ObstacleModel obstacle = GetIceObstacle(position);
            if(obstacle != null) {
                iceObstacleObjects[position].AnimateDestroy(position);
                LimitManager.Instance.DeleteFromCounter(obstacle.type);
            }
        }

        /// <summary>
        /// Despawns the gnome and ice objects still tracked, then empties all three dictionaries.
        /// </summary>
        public void Clear() {
            foreach(GameObject gnomeObj in gnomes.Values) {
                TrashMan.despawn(gnomeObj);
            }
            gnomes.Clear();
            foreach(ObstacleController iceObstacleObject in iceObstacleObjects.Values) {
                TrashMan.despawn(iceObstacleObject.gameObject);
            }
            iceObstacleObjects.Clear();
            iceObstacleModels.Clear();
        }
    }
}
