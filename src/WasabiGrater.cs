/*
 * Movable tool that starts and tracks the wasabi grating minigame. A left click while the active
 * part has ID 6026 starts grating through ContextStrategyController, but only if the grater stands
 * upright and holds no uncollected blobs; any other click falls back to the base tool click.
 * OnGratingCompleted fills NumberBlobsLeftToCollect from configuration, and each
 * RemoveOneBlobsWorth takes one blob until the painted visuals are cleared at zero. The count is
 * kept in a nested save pack and restored on load, after which the painted materials are
 * reapplied.
 */
namespace Sushi
{
    using System;
    using LanleTix;
    using global::Game;
    using UnityEngine;

    /// <summary>
    ///     Dedicated class for the Sushi Wasabi Grater tool.
    /// </summary>
    public class WasabiGrater : MovableTool
    {
        #region Constants

        private const string COLLECT_WASABI_HINT_LOC_ID = "DLC_Sushi_collectWasabi";

        #endregion
        
        /// <summary>
        /// Raised on every left click before any other handling, even when the click ends up doing
        /// nothing.
        /// </summary>
        public static event Action Clicked;

        #region Variables

        [Header("Wasabi Creation Stand")] 
        [SerializeField] private WasabiGraterContextController contextController;
        [SerializeField] private WasabiGraterVisuals visuals;
        /// <summary>
        /// Largest angle in degrees allowed between the grater's up axis and world up for grating
        /// to start.
        /// </summary>
        [SerializeField] private float degreesTolerance = 10f;

        #endregion

        #region Properties

        public WasabiGraterContextController ContextController => contextController;
        /// <summary>
        /// Zero means the grater is empty; a positive value is grated wasabi still waiting to be
        /// collected. Only this class changes it.
        /// </summary>
        public int NumberBlobsLeftToCollect { get; private set; }

        #endregion

        #region Unity lifecycle

        /// <summary>
        ///     Registers the Wasabi Grater to be saved by the Game's save load manager.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            Game.SaveLoadManager.RegisterToSave(this);
        }

        /// <summary>
        /// Displays hint when hovered or when holding itself.
        /// </summary>
        protected override void TryDisplayHint()
        {
            base.TryDisplayHint();

            // A hint appears in two cases: the grater is hovered while a container is held, or the
            // grater is held while a container is hovered.
            bool hoveredAndContainerExists =
                IsHovered && Player.Me.ActiveContainer != null;

            if (hoveredAndContainerExists && CollectWasabiStrategy.CanCollectWasabi(this, Player.Me.ActiveContainer))
            {
                Game.Input.LeftClick.ShowUIHint(COLLECT_WASABI_HINT_LOC_ID);
            }

            if (Player.Me.ActiveTool == this &&
                Game.KitchenServices.KitchenInput.hoveredClickable is Container container &&
                CollectWasabiStrategy.CanCollectWasabi(this, container))
            {
                Game.Input.LeftClick.ShowUIHint(COLLECT_WASABI_HINT_LOC_ID);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Overridden behaviour for this type of tool.
        /// </summary>
        public override void OnLeftClick()
        {
            Clicked?.Invoke();
            
            if (Player.Me.ActivePart != null && 
                Player.Me.ActivePart.ID == (int) ProductID.Wasabi)
            {
                if (CanStartGrating())
                {
                    // The grater's own ContextObjectData is the destination; StartGrating takes
                    // the held item as the source.
                    ContextObjectData productContextObject = gameObject.GetComponent<ContextObjectData>();
                    StartGrating(productContextObject);
                }
            }
            else
            {
                base.OnLeftClick();
            }
        }

        /// <summary>
        ///     Checks whether the Wasabi Grater tool can start a minigame.
        /// </summary>
        /// <returns>True if the Wasabi Grater tool is up, false otherwise.</returns>
        public bool CanStartGrating()
        {
            // A new grating is blocked until every blob from the previous one has been collected.
            if (NumberBlobsLeftToCollect > 0)
            {
                return false;
            }
            
            Vector3 from = Vector3.up;
            Vector3 to = transform.up;

            // Example: with the default tolerance of 10, a grater tilted 8 degrees can start
            // grating and one tilted 15 degrees cannot.
            return Mathf.Abs(Vector3.Angle(from, to)) <= degreesTolerance;
        }

        public bool CanCollectWasabi()
        {
            return NumberBlobsLeftToCollect > 0;
        }

        #endregion

        #region Private methods

        /// <summary>
        ///     Attempt to start the Wasabi Grating Minigame.
        /// </summary>
        private void StartGrating(ContextObjectData destObjectData)
        {
            ContextObjectData itemContextObject = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();
            // The held movable's ContextObjectData is the source and the grater's is the
            // destination; the chosen strategy decides what follows.
            Singleton<ContextStrategyController>.Me.Execute(itemContextObject, destObjectData);
        }

        public override MovableSave SaveMovable()
        {
            return new WasabiGraterSavePack().Set(this);
        }

        public void RemoveOneBlobsWorth()
        {
            // Precondition: call only when CanCollectWasabi is true.
            Utils.Assert(NumberBlobsLeftToCollect > 0);

            NumberBlobsLeftToCollect -= 1;

            // Example: with 3 blobs per grating, the third call brings the count to 0 and wipes
            // the painted wasabi.
            if (NumberBlobsLeftToCollect == 0)
            {
                ClearVisuals();
            }
        }

        public void ClearVisuals()
        {
            visuals.Clear();
        }

        #endregion

        #region Load and save methods

        [Serializable]
        private class WasabiGraterSavePack : ToolSave
        {
            public int numberBlobsLeftToCollect;

            [Obsolete("Left for save backwards compatibility. Do not use this value.")]
            public bool containsGratedWasabi;

            public override MovableSave Set(IMovable movable)
            {
                base.Set(movable);
                
                // The cast assumes the movable being saved is a WasabiGrater; any other type
                // throws.
                WasabiGrater wasabiGrater = (WasabiGrater) movable;

                numberBlobsLeftToCollect = wasabiGrater.NumberBlobsLeftToCollect;
                
                // preserved for save backwards compatibility
                containsGratedWasabi = false;
                
                return this;
            }

            public override IMovable AfterLoadMovable()
            {
                // The base load returns the restored instance, onto which the saved count is then
                // applied.
                IMovable loaded = base.AfterLoadMovable();

                ((WasabiGrater) loaded).LoadSave(this);
                
                return loaded;
            }
        }

        private void LoadSave(WasabiGraterSavePack save)
        {
            NumberBlobsLeftToCollect = save.numberBlobsLeftToCollect;

            // A save holding the obsolete flag as true with a zero count is treated as one full
            // grating, so the count becomes the configured blobs per grating.
            if (save.numberBlobsLeftToCollect == 0 && save.containsGratedWasabi)
            {
                NumberBlobsLeftToCollect = Game.Configurations.Sushi.Common.WasabiData.WasabiBlobsPerGrating;
            }

            // Reapplies the painted mask to the result material after loading.
            visuals.UpdateMaterials();
        }

        #endregion

        public void OnGratingCompleted()
        {
            // Sets the count to the configured amount rather than adding to it.
            NumberBlobsLeftToCollect = Game.Configurations.Sushi.Common.WasabiData.WasabiBlobsPerGrating;
        }

        public void OnGratingCancelled()
        {
            // Cancelling only wipes the painted surface; the blob count is left unchanged.
            ClearVisuals();
        }
    }
}
