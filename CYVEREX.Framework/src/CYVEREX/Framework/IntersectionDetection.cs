/*
 * Each update, this finds overlaps between the bounding volumes of registered objects and runs the
 * intersection command once in each direction for every overlapping pair. Objects added to
 * GameObjects are converted to IntersectingObject, filed in the tangible or the intangible list by
 * IsImplemented, and subscribed to their change events. Removal from GameObjects undoes all three
 * steps. A Changed event queues the object, and the update pass tests each queued object against
 * every tangible object, then empties the queue.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Typing;

namespace CYVEREX.Framework
{
    public class IntersectionDetection : Functionality
    {
        public IntersectionDetection()
        {
            // The update binding runs the test pass each frame once the detector is in the game.
            var commandBinding = CreateCommandBinding<GameTime>(GameCommands.UpdateCommand);

            // With no binding, HandleUpdate is never attached, so queued objects are never tested.
            if (commandBinding != null)
            {
                commandBinding.Executed += HandleUpdate;
            }

            // Subscribing in the constructor, before anything can be added, means every object put
            // into GameObjects passes through HandleItemAdded.
            gameObjects.CollectionChanged += HandleGameObjectsChanged;
        }

        /// <summary>
        /// Adding to or removing from this live collection is how objects are registered with or
        /// dropped from detection.
        /// </summary>
        [CanBeNull]
        public ObservableCollection<GameObject> GameObjects
        {
            get { return gameObjects; } 
        }

        /// <summary>
        /// Keeps the object once in the list that matches IsImplemented. Removing it from the other
        /// list does nothing when it is not there.
        /// </summary>
        private void RefreshIntersectingObject([NotNull] IntersectingObject intersectingObject)
        {
            if (intersectingObject.IsImplemented)
            {
                if (!tangibleObjects.Contains(intersectingObject))
                {
                    tangibleObjects.Add(intersectingObject);
                }
                intangibleObjects.Remove(intersectingObject);
            }
            else
            {
                if (!intangibleObjects.Contains(intersectingObject))
                {
                    intangibleObjects.Add(intersectingObject);
                }
                tangibleObjects.Remove(intersectingObject);
            }
        }

        /// <summary>
        /// Replace removes before it adds, so an item replaced by itself ends up subscribed once.
        /// Any other action leaves the lists untouched.
        /// </summary>
        private void HandleGameObjectsChanged([NotNull] object sender, [NotNull] NotifyCollectionChangedEventArgs<GameObject> e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleItemAdded(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    HandleItemRemoved(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    HandleItemRemoved(e.OldItems);
                    HandleItemAdded(e.NewItems);
                    break;
            }
        }

        private void HandleIntersectingObjectChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            var intersectingObject = (IntersectingObject)sender;
            // The Contains check keeps an object that changes several times in one frame to a
            // single test per update.
            if (!changedObjects.Contains(intersectingObject))
            {
                changedObjects.Add(intersectingObject);
            }
        }

        private void HandleIntersectingObjectIsImplementedChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            // The lists are updated at once, not at the next update, so a later test in this frame
            // already sees the new tangibility.
            var intersectingObject = (IntersectingObject)sender;
            RefreshIntersectingObject(intersectingObject);
        }

        private void HandleItemAdded([NotNull] IEnumerable<GameObject> gameObjects)
        {
            foreach (var gameObject in gameObjects)
            {
                var intersectingObject = (IntersectingObject)gameObject;

                // A newly added object is filed but not queued, so it is first tested only after
                // it raises Changed.
                RefreshIntersectingObject(intersectingObject);
                intersectingObject.Changed += HandleIntersectingObjectChanged;
                intersectingObject.IsImplementedChanged += HandleIntersectingObjectIsImplementedChanged;
            }
        }

        private void HandleItemRemoved([NotNull] IEnumerable<GameObject> gameObjects)
        {
            foreach (var gameObject in gameObjects)
            {
                var intersectingObject = (IntersectingObject)gameObject;

                // Removal runs before unsubscribing and also drops the object from the queue, so
                // the next update does not test an object that is no longer registered.
                RemoveIntersectingObject(intersectingObject);
                changedObjects.Remove(intersectingObject);
                intersectingObject.Changed -= HandleIntersectingObjectChanged;
                intersectingObject.IsImplementedChanged -= HandleIntersectingObjectIsImplementedChanged;
            }
        }

        /// <summary>
        /// This relies on the lists matching IsImplemented, which the IsImplementedChanged handler
        /// keeps true.
        /// </summary>
        private void RemoveIntersectingObject([NotNull] IntersectingObject intersectingObject)
        {
            if (intersectingObject.IsImplemented)
            {
                tangibleObjects.Remove(intersectingObject);
            }
            else
            {
                intangibleObjects.Remove(intersectingObject);
            }
        }

        private void HandleUpdate([NotNull] object sender, [NotNull] ExecutedEventArgs<GameTime> e)
        {
            // Changed objects are tested even when intangible, but only tangible objects are
            // targets, so two intangible objects are never paired. Both lists are copied, since
            // a handler may move an object or change its IsImplemented.
            var testedObjects = changedObjects.ToArray();

            // After clearing, an object is tested again only once it changes again.
            // One that a handler below changes is so tested at the next update.
            changedObjects.Clear();

            foreach (var changedObject in testedObjects)
            {
                // When both A and B are changed and tangible, the pair is found twice per update,
                // from A's side and from B's, so each direction runs twice.
                foreach (var targetObject in tangibleObjects.ToArray())
                {
                    // Skips pairing a tangible changed object with itself.
                    if (targetObject == changedObject)
                    {
                        continue;
                    }

                    // For example, if changed object A overlaps tangible B, the command runs first
                    // with (B, A), then with (A, B).
                    if (targetObject.BoundingVolume.Intersects(changedObject.BoundingVolume))
                    {
                        GameCommands.HandleIntersectionCommand.Execute(targetObject, changedObject);
                        GameCommands.HandleIntersectionCommand.Execute(changedObject, targetObject);
                    }
                }
            }
        }

        /// <summary>
        /// This is the queue of objects waiting to be tested. It is filled by Changed events and
        /// emptied at each update.
        /// </summary>
        private readonly List<IntersectingObject> changedObjects = new List<IntersectingObject>();
        private readonly ObservableCollection<GameObject> gameObjects = new ObservableCollection<GameObject>();
        private readonly List<IntersectingObject> intangibleObjects = new List<IntersectingObject>();
        /// <summary>
        /// The tangible and intangible lists hold each registered object in exactly one of them,
        /// chosen by its current IsImplemented.
        /// </summary>
        private readonly List<IntersectingObject> tangibleObjects = new List<IntersectingObject>();
    }
}
