#region File Description
//-----------------------------------------------------------------------------
// SpatialFiniteHash.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using selleLor.Collections;
#endregion

namespace selleLor.Collision.BroadPhase {
     public class SpatialFiniteHash : AbstractBroadPhase {

          #region Fields
          private int sceneWidth;
          private int sceneHeight;
          private int cellSize;
          private int cols;
          private int rows;
          private Dictionary<int, FastList<ICollidable>> buckets;
          #endregion

          #region Construction

          public SpatialFiniteHash(int sceneWidth, int sceneHeight, int cellSize) {
               this.sceneWidth = sceneWidth;
               this.sceneHeight = sceneHeight;
               this.cellSize = cellSize;
               Setup(sceneWidth, sceneHeight, cellSize);
          }

          #endregion

          #region BroadPhase members


          public override void BuildCollisionPairs(CollisionManager manager, ref ICollidable[] collidables) {
               if (collidables == null)
                    return;

               if (manager == null)
                    throw new ArgumentNullException("manager");

               TestCount = 0;
               int count = collidables.Length;
               // The loop index and the neighbour's slot are passed to the pair manager as the
               // slots of the two objects in the collidables array, the lower one first, so each
               // pair is added once under the same ids. The slots are looked up by reference,
               // once per build, rather than searched for each neighbour.
               var slots = new Dictionary<ICollidable, int>(count, ReferenceEqualityComparer.Instance);
               for (int k = 0; k < count; ++k)
                    if (collidables[k] != null)
                         slots.TryAdd(collidables[k], k);
               for (ushort i = 0; i < count; ++i) {
                    ICollidable2D item = collidables[i] as ICollidable2D;

                    if (item != null) {
                         foreach (var obj in GetNearby(item)) {
                              if (obj != null) {
                                   // The slots are matched by reference, so an overloaded
                                   // equality operator cannot make an item skip or match itself;
                                   // i < j leaves out the item itself. Pairs of two static objects
                                   // are never tested.
                                   int j;
                                   if (slots.TryGetValue(obj, out j) && i < j && (!item.Static || !obj.Static) && Test(item, obj))
                                        manager.PairManager.AddPair(i, j, item, obj);
                              }
                         }
                    }
               }
          }


          public override bool Test(ICollidable2D a, ICollidable2D b) {
               if (a == null)
                    throw new ArgumentNullException("a");
               if (b == null)
                    throw new ArgumentNullException("b");

               // Counts every call, including ones that return false. It is reset at the start of
               // each build.
               TestCount++;

               return a.WorldBoundingRectangle.Intersects(b.WorldBoundingRectangle);
          }


          public override bool Test(ICollidable3D a, ICollidable3D b) {
               throw new NotSupportedException("SpatialFiniteHash is 2D only");
          }


          public override bool CheckCompatibility(ICollidable c) {
               try {
                    if (c is ICollidable2D) {
                         // An object that throws while reporting its bounding circle is treated as
                         // incompatible.
                         return !((ICollidable2D)c).BoundingCircle.IsEmpty;
                    }
               } catch {
               }

               return false;
          }


          public override void RegisterObject(ICollidable2D c) {
               if (c == null)
                    return;

               foreach (var id in GetIdForObj(c).Distinct())
                    buckets[id].Add(c);
          }

          #endregion

          private void Setup(int sceneWidth, int sceneHeight, int cellSize) {
               // Integer division drops any partial cell at the right or bottom edge of the scene.
               cols = sceneWidth / cellSize;
               rows = sceneHeight / cellSize;
               int cellCount = cols * rows;

               buckets = new Dictionary<int, FastList<ICollidable>>(cellCount);
               for (int x = 0; x < cellCount; ++x) {
                    buckets.Add(x, new FastList<ICollidable>(cellCount));
               }
          }


          /// <summary>
          /// Yields one id per corner. When corners share a cell, the same id comes back more than
          /// once, so callers take each id only once.
          /// </summary>
          private IEnumerable<int> GetIdForObj(ICollidable2D c) {
               Vector2 topLeft = c.WorldBoundingRectangle.TopLeft;
               Vector2 bottomRight = c.WorldBoundingRectangle.BottomRight;
               // Integer division happens before the float conversion, so this equals cols. A
               // scene 650 wide with 64-pixel cells still gives 10.
               float width = sceneWidth / cellSize;

               yield return AddBucket(topLeft.X, topLeft.Y, width);
               yield return AddBucket(bottomRight.X, topLeft.Y, width);
               yield return AddBucket(bottomRight.X, bottomRight.Y, width);
               yield return AddBucket(topLeft.X, bottomRight.Y, width);
          }


          private int AddBucket(float x, float y, float width) {
               // Row-major cell index, col + row * cols. Example: cellSize 64, sceneWidth 640
               // gives width 10, and point (130, 70) maps to 2 + 1 * 10 = 12. A point outside the
               // scene falls in the nearest edge cell.
               return (int)(Math.Clamp(Math.Floor(x / cellSize), 0, cols - 1) + Math.Clamp(Math.Floor(y / cellSize), 0, rows - 1) * width);
          }


          private IEnumerable<ICollidable2D> GetNearby(ICollidable2D c) {
               foreach (var id in GetIdForObj(c).Distinct()) {
                    for (int i = 0; i < buckets[id].Count; ++i) {
                         var obj = buckets[id][i] as ICollidable2D;
                         yield return obj;
                    }
               }

               yield break;
          }

     }
}
