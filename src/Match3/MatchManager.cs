/*
 * Finds and resolves tile matches using a list of shape templates. InitTemplates must run first;
 * until then allTemplates is empty and no match is ever found. It builds primitive shapes (three
 * in a line, a 2x2 block) and complex shapes, each with a priority and an optional power-up,
 * sorted by descending priority. FitTemplates tries every template at every anchor around a cell
 * and returns the first full fit, so higher-priority shapes win. ApplyMatch locks the cells,
 * triggers obstacles and drops, then merges the drops into a power-up or removes them, unlocking
 * and re-running gravity when that animation completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


namespace Match3 {
	public class MatchManager : MonoBehaviour {
		public static MatchManager Instance;
		public List<MatchTemplate> templates = new List<MatchTemplate>();
		public List<MatchTemplate> primitiveTemplates = new List<MatchTemplate>();
		public List<MatchTemplate> complexTemplates = new List<MatchTemplate>();
		public List<MatchTemplate> allTemplates = new List<MatchTemplate>();
		/// <summary>
		/// Caches whether each looked-up cell can take part in any match: in bounds, unlocked,
		/// non-empty, matchable drop, and an obstacle that allows matching. It is cleared at the
		/// start of every FitTemplates call, so it holds only for one search.
		/// </summary>
		private Dictionary<SquarePosition, bool> validDict = new Dictionary<SquarePosition, bool>();

		private void Awake() {
			Instance = this;
		}

		/// <summary>
		/// Clears the lists before rebuilding, so a repeated call does not duplicate templates.
		/// Positions are offsets from the anchor Self, so Right * 2 is two cells to the right.
		/// </summary>
		public void InitTemplates() {
			primitiveTemplates.Clear();
			complexTemplates.Clear();
			allTemplates.Clear();
			// 3 primitive templates
			primitiveTemplates.Add(new MatchTemplate().
				Priority(0).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			primitiveTemplates.Add(new MatchTemplate().
				Priority(0).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2));
			// The 2x2 block gives a Plane at priority 10, so it is tried before the plain lines at
			// 0.
			primitiveTemplates.Add(new MatchTemplate().
				Priority(10).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));

			// 2 h/v rocket templates
			complexTemplates.Add(new MatchTemplate().
				Priority(10).PowerUp(DropType.FireworkVertical).
				Add(SquarePosition.Left).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right*2));
			// A vertical run of four gives FireworkHorizontal, while the horizontal run of four
			// above gives FireworkVertical.
			complexTemplates.Add(new MatchTemplate().
				Priority(10).
				PowerUp(DropType.FireworkHorizontal).
				Add(SquarePosition.Down).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2));
			// Five in a straight line give Rainbow at 50. This outranks the fireworks (10), planes
			// (15) and every bomb shape (30 to 45), but not the seven-cell shapes at 60.
			complexTemplates.Add(new MatchTemplate().
				Priority(50).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Left * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(50).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Up).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2));

			// 8 plane templates
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			// Each plane shape is the 2x2 block plus one extra adjacent cell, so at 15 it beats
			// the bare 2x2 at 10.
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Left + SquarePosition.Up).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Up + SquarePosition.Up).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Up + SquarePosition.Up + SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Down).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));
			complexTemplates.Add(new MatchTemplate().
				Priority(15).
				PowerUp(DropType.Plane).
				Add(SquarePosition.Self).
				Add(SquarePosition.Right).
				Add(SquarePosition.Down + SquarePosition.Right).
				Add(SquarePosition.Right + SquarePosition.Up).
				Add(SquarePosition.Up));

			// 16 bombs
			complexTemplates.Add(new MatchTemplate().
				Priority(30).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			// These four are L shapes: two three-cell arms meet at Self, one pointing up or down
			// and one pointing left or right, at priority 30.
			complexTemplates.Add(new MatchTemplate().
				Priority(30).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(30).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(30).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));

			// T shapes, where a three-cell bar through Self carries a two-cell stem, score 40 and
			// are tried before the L shapes.
			complexTemplates.Add(new MatchTemplate().
				Priority(40).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(40).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(40).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Down).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(40).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Down).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));


			// Six-cell shapes where one arm is four long score 45 and are tried before the T and L
			// shapes.
			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right).
				Add(SquarePosition.Left * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Right).
				Add(SquarePosition.Left * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Down).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Down).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));
			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Up).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(45).
				PowerUp(DropType.Bomb).
				Add(SquarePosition.Self).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Up).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));

			// Seven-cell shapes, a five-long bar through Self plus a two-cell stem, give Rainbow
			// at 60. This is the highest priority, so they are tried first.
			complexTemplates.Add(new MatchTemplate().
				Priority(60).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Self).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(60).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Self).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(60).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Right).
				Add(SquarePosition.Right * 2));

			complexTemplates.Add(new MatchTemplate().
				Priority(60).
				PowerUp(DropType.Rainbow).
				Add(SquarePosition.Self).
				Add(SquarePosition.Up).
				Add(SquarePosition.Up * 2).
				Add(SquarePosition.Down).
				Add(SquarePosition.Down * 2).
				Add(SquarePosition.Left).
				Add(SquarePosition.Left * 2));

			// sorting templates
			primitiveTemplates.Sort((MatchTemplate x, MatchTemplate y) => y.priority.CompareTo(x.priority));
			// The order matters because FitTemplates returns the first template that fits.
			// List.Sort is not stable, so the order among equal priorities is not fixed.
			complexTemplates.Sort((MatchTemplate x, MatchTemplate y) => y.priority.CompareTo(x.priority));
			allTemplates.AddRange(primitiveTemplates);
			allTemplates.AddRange(complexTemplates);
			// Only allTemplates is searched by FindFittedTemplate. It is sorted again after
			// merging, so primitive and complex shapes interleave by priority.
			allTemplates.Sort((MatchTemplate x, MatchTemplate y) => y.priority.CompareTo(x.priority));
		}

		/// <summary>
		/// Returns null when nothing fits or when any fitted cell is not stable under
		/// GravityManager. A match therefore waits until all of its cells have settled.
		/// </summary>
		public FittedTemplate FindFittedTemplate(SquarePosition position) {
			FittedTemplate fittedTemplate = FitTemplates(position, allTemplates, true);
			if (fittedTemplate != null) {
				foreach (SquarePosition squarePosition in fittedTemplate.template.positions) {
					// Shifts the template so its anchor sits on position. With offsetPosition
					// Right and cell Right * 2, the board cell is position + Right.
					SquarePosition boardPosition = position + squarePosition - fittedTemplate.offsetPosition;
					if (!GravityManager.Instance.IsStable(boardPosition)) {
						return null;
					}
				}
			}

			return fittedTemplate;
		}

		/// <summary>
		/// The position argument is both the anchor of the fit and the cell where a power-up
		/// appears. All fitted cells are locked under one key built from it, so they can be
		/// unlocked together.
		/// </summary>
		public void ApplyMatch(SquarePosition position, FittedTemplate fittedTemplate) {
			SquareModel primarySquare = BoardManager.Instance.GetSquare(position);
			DropType primarySquareDropType = primarySquare.container.drop.type;
			List<SquarePosition> positionsToRemove = new List<SquarePosition>();

			// List of drops and obstacles to be removed
			foreach (SquarePosition squarePosition in fittedTemplate.template.positions) {
				SquarePosition sp = position + squarePosition - fittedTemplate.offsetPosition;
				SquareModel square = BoardManager.Instance.GetSquare(sp);
				positionsToRemove.Add(sp);
				// The same key, position plus "Match", must be passed to every UnlockSquare below,
				// or the cell stays locked.
				BoardManager.Instance.LockSquare(sp, position.ToString() + "Match");
			}

			// Separate positions with obstacles
			List<SquarePosition> posWithObstacles = new List<SquarePosition>();
			List<SquarePosition> dropPositions = new List<SquarePosition>();
			Dictionary<SquarePosition, DropType> dropTypes = new Dictionary<SquarePosition, DropType>();
			foreach (SquarePosition pos in positionsToRemove) {
				SquareModel square = BoardManager.Instance.GetSquare(pos);
				// Obstacle cells get a Merge trigger instead of Match and stay out of
				// dropPositions. Their drops are therefore not removed, merged or tweened here.
				if (square.HasObstacle() && square.container.obstacles.Count > 0) {
					posWithObstacles.Add(pos);
				} else {
					dropPositions.Add(pos);
					// Drop types are recorded before the triggers run, so the tweens below can
					// still use them.
					dropTypes.Add(pos, square.container.drop.type);
				}
			}

			// Process obstacles
			foreach (SquarePosition pos in posWithObstacles) {
				TriggerRouter.Trigger(pos, TriggerSource.Merge);
			}

			// Trigger matched
			foreach (SquarePosition pos in dropPositions) {
				TriggerRouter.Trigger(pos, TriggerSource.Match);

				// Each matched drop also triggers the squares around it with the Neighbor source.
				TriggerRouter.TriggerAround(pos, TriggerSource.Neighbor);
			}

			// When every cell held an obstacle, the cells are unlocked right away instead of
			// waiting for a drop animation.
			if (dropPositions.Count == 0) {
				foreach (SquarePosition sp in positionsToRemove) {
					BoardManager.Instance.UnlockSquare(sp, position.ToString() + "Match");
				}
			}

			CarpetManager.Instance.TryCreateCarpets(positionsToRemove);

			if (fittedTemplate.template.GetPowerUpType() != DropType.None) {
				Match3SoundManager.Instance.PlayMergeSound();
				MetricsManager.Instance.RecordCreatedPowerUp();
				// Merge drops
				foreach (SquarePosition sp in dropPositions) {
					// Every plain drop, including the one at position itself, is merged toward
					// position. The merge callbacks are empty.
					DropManager.Instance.MergeDrop(sp, position, () => {
						
					});
				}

				// Unlocking and the gravity check run only in CreatePowerUp's completion callback.
				// The fitted cells stay locked until the power-up is in place.
				DropManager.Instance.CreatePowerUp(position, fittedTemplate.template.GetPowerUpType(), false, () => {
					foreach (SquarePosition sp in positionsToRemove) {
						BoardManager.Instance.UnlockSquare(sp, position.ToString() + "Match");
					}

					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				}, () => {
					
				});
				
				// After 0.1s, one tween per merged drop starts from the primary square. With 3
				// drops, count 0, 1 and 2 give third arguments 0.1, 0.0 and -0.1, and fourth
				// arguments -0.5, -0.3 and -0.1.
				DOTween.Sequence().AppendInterval(0.1f).OnComplete(() => {
					int count = 0;
					foreach (SquarePosition pos in dropPositions) {
						TargetManager.Instance.CreateDropTween(primarySquare.pos, dropTypes[pos], (dropPositions.Count - count) * 0.1f - 0.2f, -0.5f + count * 0.2f);
						count++;
					}
				});
			} else {
				Match3SoundManager.Instance.PlayMatchSound();
				// The completion callback unlocks and checks gravity for all fitted cells,
				// obstacle cells included.
				DropManager.Instance.RemoveDrops(dropPositions, () => {
					foreach (SquarePosition sp in positionsToRemove) {
						BoardManager.Instance.UnlockSquare(sp, position.ToString() + "Match");
					}

					GravityManager.Instance.CheckSquareGravities(positionsToRemove);
				}, () => {
					
				});

				// sorting for priority tween
				int count = 0;
				// Sorted by column, highest first. The rightmost drop gets count 0, and so the
				// largest third argument and the smallest fourth.
				dropPositions.Sort((SquarePosition d1, SquarePosition d2) => d2.col.CompareTo(d1.col));
				foreach (SquarePosition pos in dropPositions) {
					TargetManager.Instance.CreateDropTween(pos, dropTypes[pos], (dropPositions.Count - count) * 0.1f - 0.2f, -0.5f + count * 0.2f);
					count++;
				}
			}
		}

		public bool CheckLocalMatch(SquarePosition position) {
			// Searches and applies in one step. A true result means the cells are now locked and
			// animating.
			FittedTemplate fittedTemplate = FindFittedTemplate(position);
			if (fittedTemplate != null) {
				ApplyMatch(position, fittedTemplate);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds fresh copies of the three primitive shapes, with no power-ups, on each call and
		/// runs FitTemplates with PreCheck off. It does not depend on InitTemplates.
		/// </summary>
		public bool CheckInitialBoardMatches(SquarePosition position) {
			List<MatchTemplate> filteredTemplates = new List<MatchTemplate>();
			filteredTemplates.Add(new MatchTemplate()
				.Priority(0)
				.Add(SquarePosition.Self)
				.Add(SquarePosition.Right)
				.Add(SquarePosition.Right * 2));
			filteredTemplates.Add(new MatchTemplate()
				.Priority(0)
				.Add(SquarePosition.Self)
				.Add(SquarePosition.Up)
				.Add(SquarePosition.Up * 2));
			filteredTemplates.Add(new MatchTemplate()
				.Priority(10)
					.Add(SquarePosition.Self)
					.Add(SquarePosition.Right)
					.Add(SquarePosition.Right + SquarePosition.Up)
					.Add(SquarePosition.Up)
			);

			FittedTemplate fittedTemplate = FitTemplates(position, filteredTemplates, false);
			return fittedTemplate != null;
		}

		/// <summary>
		/// A cell inside a match applied earlier in this loop is locked, so it is skipped rather
		/// than matched twice.
		/// </summary>
		public void CheckAll() {
			foreach (SquareModel squareModel in BoardManager.Instance) {
				if (!BoardManager.Instance.IsLocked(squareModel.pos) && !squareModel.IsEmpty()) {
					CheckLocalMatch(squareModel.pos);
				}
			}
		}

		/// <summary>
		/// The cell at position must be unlocked and non-empty, be obstacle-free or have a prior
		/// obstacle that allows matching, and hold a matchable drop. Otherwise the result is null.
		/// </summary>
		public FittedTemplate FitTemplates(SquarePosition position, List<MatchTemplate> searchTemplates, bool enablePreCheck) {
			SquareModel selfSquare = BoardManager.Instance.GetSquare(position);
			validDict.Clear();
			if (!BoardManager.Instance.IsLocked(position)) {
				if (!selfSquare.IsEmpty()) {
					if (!selfSquare.container.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(position).allowMatch) {
						if (selfSquare.HasDrop()) {
							if (selfSquare.container.drop.isMatchable) {
								// PreCheck is a quick rejection before the full template scan.
								if (enablePreCheck && !PreCheck(selfSquare)) {
									return null;
								}

								foreach (MatchTemplate template in searchTemplates) {
									// Each template cell in turn is placed on position. For the
									// horizontal three-line, anchor Right makes the template span
									// position - Right to position + Right.
									foreach (SquarePosition anchorCell in template.positions) {
										// check current template load position
										int count = 0;
										foreach (SquarePosition templateCell in template.positions) {
											SquarePosition lookUpPosition = position + templateCell - anchorCell;

											// When templateCell equals anchorCell, the cell looked
											// up is position itself.
											if (CheckLookUpPosition(selfSquare, lookUpPosition)) {
												count++;
											} else {
												// Stops at the first mismatch, so count reaches the
												// template size only when every cell matched.
												break;
											}
										}

										if (count == template.positions.Count) {
											// The offsetPosition returned is the anchor cell, and
											// callers map template cells to board cells as
											// position + cell - offsetPosition.
											return new FittedTemplate() {
												template = template,
												offsetPosition = anchorCell
											};
										}

									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns true when any two of the four direct neighbours match, or when the two cells in
		/// one direction both match. Every template passes this test: even a corner of the 2x2
		/// block has two matching neighbours. For example, a match to the left and one above reach
		/// count 2 and return true.
		/// </summary>
		private bool PreCheck(SquareModel square) {
			int count = 0;
			SquarePosition position = square.pos + SquarePosition.Left;
			if (CheckLookUpPosition(square, position)) {
				count++;
				position += SquarePosition.Left;
				if (CheckLookUpPosition(square, position)) {
					return true;
				}
			}
			
			position = square.pos + SquarePosition.Right;
			if (CheckLookUpPosition(square, position)) {
				count++;
				if (count > 1) {
					return true;
				}
				position += SquarePosition.Right;
				if (CheckLookUpPosition(square, position)) {
					return true;
				}
			}
			
			position = square.pos + SquarePosition.Up;
			if (CheckLookUpPosition(square, position)) {
				count++;
				if (count > 1) {
					return true;
				}
				position += SquarePosition.Up;
				if (CheckLookUpPosition(square, position)) {
					return true;
				}
			}
			
			position = square.pos + SquarePosition.Down;
			if (CheckLookUpPosition(square, position)) {
				count++;
				if (count > 1) {
					return true;
				}
				position += SquarePosition.Down;
				if (CheckLookUpPosition(square, position)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Whether a cell is eligible is cached in validDict. The IsMatch comparison with
		/// selfSquare's drop runs on every call, and selfSquare stays the same during one search.
		/// </summary>
		private bool CheckLookUpPosition(SquareModel selfSquare, SquarePosition lookUpPosition) {
			if (!validDict.ContainsKey(lookUpPosition)) {
				bool valid = false;
				// Positions outside the board are cached as invalid without reading a square.
				if (BoardManager.Instance.ValidatePosition(lookUpPosition)) {
					SquareModel lookUpSquare = BoardManager.Instance.GetSquare(lookUpPosition);
					valid = !BoardManager.Instance.IsLocked(lookUpPosition)
					        && !lookUpSquare.IsEmpty()
					        && (!lookUpSquare.container.HasObstacle()
					            || ObstacleManager.Instance.GetPriorObstacle(lookUpPosition).allowMatch)
					        && lookUpSquare.container.HasDrop()
					        && lookUpSquare.container.drop.isMatchable;
				}

				validDict.Add(lookUpPosition, valid);
			}

			if (validDict[lookUpPosition]) {
				SquareModel lookUpSquare = BoardManager.Instance.GetSquare(lookUpPosition);
				return selfSquare.container.drop.IsMatch(lookUpSquare.container.drop);
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Holds the fitted template together with the template cell that was placed on the searched
	/// position.
	/// </summary>
	public class FittedTemplate {
		public MatchTemplate template;
		public SquarePosition offsetPosition;
	}

	/// <summary>
	/// A builder whose Add, Priority and PowerUp return this so they can be chained. A template
	/// never given PowerUp keeps the enum's default value, which ApplyMatch compares with
	/// DropType.None.
	/// </summary>
	public class MatchTemplate {
		public int priority;
		public DropType powerUp;
		public List<SquarePosition> positions = new List<SquarePosition>();

		public MatchTemplate Add(SquarePosition position) {
			positions.Add(position);
			return this;
		}

		public MatchTemplate Priority(int priority) {
			this.priority = priority;
			return this;
		}

		public MatchTemplate PowerUp(DropType powerUpType) {
			powerUp = powerUpType;
			return this;
		}

		public DropType GetPowerUpType() {
			return powerUp;
		}
	}
}
