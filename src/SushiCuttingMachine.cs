/*
 * Runs the sushi slicing machine. Held products, or the choppable parts of a held container, are
 * fed in through the lidded product spawn point and recorded here only as ProductPartStats, while
 * the last physical object waits to be destroyed when the lid closes. A run may start only when
 * products are stored, an empty container is attached and no run is already going. A coroutine
 * then counts the remaining time down each frame, spawns sliced products into the attached
 * container and removes the consumed stats. The visuals listen to the start and end events, and
 * the nested save pack stores the running flag, remaining time and stats so that a run resumes
 * after loading.
 */
using System;
using DarkTonic.MasterAudio;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Configuration;
using CS.GUI;
using CS.GUI.HoverWindow;
using ProductsTransformation;
using Pizza;
using Pizza.Sausage;
using Skills;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public class SushiCuttingMachine : Clickable, ISaveable
    {
        [SerializeField] private string localizationId;
        /// <summary>
        /// Lidded input point for products. Its Closed event triggers destruction of the last added
        /// product object.
        /// </summary>
        [SerializeField] private SushiCuttingMachineProductSpawnPoint cutterMachineProductSpawnPoint;
        [SerializeField] private LayerMask onTriggerEnterIgnoreLayers;
        /// <summary>
        /// Holds the receiving container. AttachedContainer reads its current spawn, so it is null
        /// while nothing is attached.
        /// </summary>
        [SerializeField] private SpawnPoint containerSpawnPoint;
        [SerializeField] private PushButton emptyContentButton;
        [SerializeField] private PushButton startActionButton;
        [SerializeField] private Sprite icon;
        [SerializeField] private SushiCuttingMachineVisuals visuals;
        
        [Header("[ Base Settings ]")]
        [SerializeField] private float cuttingSecondsTime = 5f;
        /// <summary>
        /// Caps how many sliced pieces one run creates across all stored entries; pieces beyond the
        /// cap are not created in that run.
        /// </summary>
        [SerializeField] private int maxProductsSpawnedPerUse = 20;
                
        /// <summary>
        /// Every product fed in so far. All entries share one product ID, because each addition
        /// must match CurrentProductID. AfterLoad replaces this list with the saved one.
        /// </summary>
        private List<ProductPartStats> productPartStatsCollection = new List<ProductPartStats>();
        /// <summary>
        /// Only the most recently added product object is kept here until the lid closes. Adding
        /// another product destroys the previous one at once.
        /// </summary>
        private GameObject productGameObjectScheduledForDestroy;

        public event Action CuttingStarted;
        public event Action CuttingEnded;
        public event Action Clicked;

        /// <summary>
        /// Null when the container spawn point is empty or holds something that is not a Container.
        /// </summary>
        public Container AttachedContainer => containerSpawnPoint.spawn as Container;
        /// <summary>
        /// int.MinValue marks an empty machine. Otherwise this is the ID of the first stored entry,
        /// which all later additions must match.
        /// </summary>
        public int CurrentProductID => !IsEmpty ? productPartStatsCollection[0].productID : int.MinValue;

        public bool IsRunning { get; private set; }
        public bool IsEmpty => productPartStatsCollection.Count == 0;
        /// <summary>
        /// Total grams currently stored, summed over all entries; 0 when empty.
        /// </summary>
        public float CurrentProductGramsWeight => productPartStatsCollection.Sum(x => x.quantity);
        public Sprite Icon => icon;
        public string LocalizationId => localizationId;
        public float WorkingRemainingTime { get; private set; }
        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;
        
        public ISavePack SaveYourself() => new SushiCuttingMachineSave(this);

        /// <summary>
        /// Raises Clicked on every click, then forwards the click to the spawn point that fits the
        /// item in the player's hand, if there is one.
        /// </summary>
        public override void OnLeftClick()
        {
            Clicked?.Invoke();
            
            if (Player.Me.ActiveMovable != null && CanInteractWith(Player.Me.ActiveMovable, out var spawnPoint))
            {
                spawnPoint.OnLeftClick();
            }
        }
        
        /// <summary>
        /// Chooses where a held item goes. Products and infinite products go to the lid input, and
        /// so does a container with parts, whose contents are fed in. An empty container goes to
        /// the container spawn point and becomes the receiving container. Anything else gives false
        /// and a null spawn point.
        /// </summary>
        public bool CanInteractWith(IMovable movable, out SpawnPoint spawnPoint)
        {
            spawnPoint = null;
                    
            if (movable is ProductPart || movable is InfiniteProduct)
            {
                spawnPoint = cutterMachineProductSpawnPoint;
            }
            else if (movable is Container container)
            {
                if (container.Parts.Any())
                {
                    spawnPoint = cutterMachineProductSpawnPoint;
                }
                else
                {
                    spawnPoint = containerSpawnPoint;
                }
            }

            return spawnPoint != null;
        }

        /// <summary>
        /// Registers with the object container and the save system, wires the spawn point events
        /// and gives the start button its click check. visuals.Init runs here so that the visuals
        /// hear the first CuttingStarted.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
            Game.SaveLoadManager.RegisterToSave(this);
            
            if (containerSpawnPoint != null)
            {
                containerSpawnPoint.MovableRegistered += HandleOnMovableRegistered;
                containerSpawnPoint.MovableUnregistered += HandleOnMovableUnregistered;
            }

            if (cutterMachineProductSpawnPoint != null)
            {
                cutterMachineProductSpawnPoint.Closed += OnLidClosed;
            }

            if (startActionButton != null)
            {
                // The two-out overload is the one assigned here; it discards the error detail.
                startActionButton.CanClick = CanCutStartButton;
            }
            
            visuals.Init();
        }
        
        /// <summary>
        /// Shows the left-click hint every frame while the empty button or the start button is
        /// hovered.
        /// </summary>
        private void Update()
        {
            if (Game.KitchenServices.KitchenInput.CurrentHovered == emptyContentButton)
            {
                Game.Input.LeftClick.ShowUIHint("DLC_Sushi_emptyCuttingMachine");
            }
            else if (Game.KitchenServices.KitchenInput.CurrentHovered == startActionButton)
            {
                Game.Input.LeftClick.ShowUIHint("DLC_Sushi_enableCuttingMachine");
            }
        }
        
        /// <summary>
        /// Reverses the subscriptions made in Awake and unregisters the machine, so its handlers
        /// stop firing after destruction.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (containerSpawnPoint != null)
            {
                containerSpawnPoint.MovableRegistered -= HandleOnMovableRegistered;
                containerSpawnPoint.MovableUnregistered -= HandleOnMovableUnregistered;
            }

            if (cutterMachineProductSpawnPoint != null)
            {
                cutterMachineProductSpawnPoint.Closed -= OnLidClosed;
            }
            
            Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
            
            visuals.Deinit();
        }

        /// <summary>
        /// The fed product object stays in the scene until the lid has closed over it.
        /// </summary>
        private void OnLidClosed()
        {
            DestroyScheduledProduct();
        }
        
        /// <summary>
        /// Clears the reference after destroying, so a later call does not target the same object
        /// again.
        /// </summary>
        private void DestroyScheduledProduct()
        {
            Destroy(productGameObjectScheduledForDestroy);
            
            productGameObjectScheduledForDestroy = null;
        }

        /// <summary>
        /// A product can be sliced only if the sushi sliced-products configuration accepts its ID;
        /// the matching entry is discarded here.
        /// </summary>
        public bool IsProductValidForCutting(int id) => 
            Game.Configurations.Sushi.SlicedProducts.IsProductValidForCutting(id, out _);

        public bool CanAddProduct(ProductPart productPart) => IsCorrectActiveMovable(productPart, out _);

        /// <summary>
        /// Checks a held item against the machine's contents. A product part must be uncut and have
        /// a valid, matching ID, and a container is judged on its choppable parts. Other movables
        /// give Unknown.
        /// </summary>
        public bool IsCorrectActiveMovable(IMovable movable, out CuttingMachineProductAddResult result)
        {
            if (movable is ProductPart productPart)
            {
                // A part that already has cuts is refused, so only whole products go in.
                if (productPart.Sliceable != null && productPart.Sliceable.CutCount != 0)
                {
                    result = CuttingMachineProductAddResult.ProductNotValid;
                    return false;
                }

                return CanAddProduct(productPart.ID, out result);
            }
            if (movable is Container container)
            {
                return ContainerContainsCorrectProduct(container, out result);
            }

            result = CuttingMachineProductAddResult.Unknown;
            return false;
        }

        /// <summary>
        /// If products are already stored, the container passes when any of its choppable parts
        /// matches the stored ID. If the machine is empty, all choppable parts must share one valid
        /// ID. For example, parts with IDs 3, 3 and 7 give two distinct IDs and are refused as
        /// ContainerProductNotValid.
        /// </summary>
        private bool ContainerContainsCorrectProduct(Container container, out CuttingMachineProductAddResult result)
        {
            int currentProductID = CurrentProductID;
            List<ProductPart> containerProductParts =  container.GetPartsThatCanBeChopped();
            
            // Checked first, so a container with nothing choppable gets ContainerEmpty rather than
            // a product error.
            if (containerProductParts.Count == 0)
            {
                result = CuttingMachineProductAddResult.ContainerEmpty;
                return false;
            }

            if (currentProductID != int.MinValue)
            {
                result = CuttingMachineProductAddResult.Ok;
                bool hasPartsToCut = containerProductParts.Any(element => CanAddProduct(element));
                
                if (!hasPartsToCut)
                {
                    result = CuttingMachineProductAddResult.ContainerDifferentProduct;
                }

                return hasPartsToCut;
            }

            HashSet<int> uniqueProducts = new HashSet<int>();
            containerProductParts.ForEach(element => uniqueProducts.Add(element.ID));

            result = CuttingMachineProductAddResult.Ok;
            
            bool canCut = uniqueProducts.Count == 1 && uniqueProducts.Any(element => IsProductValidForCutting(element));

            if (!canCut)
            {
                result = CuttingMachineProductAddResult.ContainerProductNotValid;
            }

            return canCut;
        }
        
        /// <summary>
        /// Validity is checked before matching, so an unknown product reports ProductNotValid even
        /// when it also differs from the stored one.
        /// </summary>
        private bool CanAddProduct(int productId, out CuttingMachineProductAddResult result)
        {
            if (!IsProductValidForCutting(productId))
            {
                result = CuttingMachineProductAddResult.ProductNotValid;
                return false;
            }
            
            if (CurrentProductID == int.MinValue)
            {
                result = CuttingMachineProductAddResult.Ok;
                return true;
            }

            bool canCut = CurrentProductID == productId;

            result = CuttingMachineProductAddResult.Ok;
            
            if (!canCut)
            {
                result |= CuttingMachineProductAddResult.DifferentProduct;
            }

            return canCut;
        }
        
        /// <summary>
        /// Only the stats are stored, and the physical object is held back until the lid closes. A
        /// refused part instead has the objects in its NullParentWhenInHand collection destroyed.
        /// </summary>
        public void AddProduct(ProductPart productPart)
        {
            if (CanAddProduct(productPart))
            {
                productPartStatsCollection.Add(productPart.stats);

                if (productGameObjectScheduledForDestroy != null)
                {
                    DestroyScheduledProduct();
                }
                
                productGameObjectScheduledForDestroy = productPart.gameObject;
            }
            else
            {
                productPart.NullParentWhenInHand.ForEach(element => Destroy(element.gameObject));
            }
        }

        private bool CanCut() => CanCut(out _);

        /// <summary>
        /// Every condition is evaluated and OR-ed into error, so one call can report several
        /// reasons at once, such as NoProducts together with NoAttachedContainer. A run may start
        /// only when no flag is set.
        /// </summary>
        private bool CanCut(out CuttingMachineError error)
        {
            error = CuttingMachineError.None;
            
            error |= IsRunning ? CuttingMachineError.AlreadyRunning : CuttingMachineError.None;
            error |= productPartStatsCollection.Count < 1 ? CuttingMachineError.NoProducts : CuttingMachineError.None;
            error |= AttachedContainer == null ? CuttingMachineError.NoAttachedContainer : CuttingMachineError.None;

            // The null check comes first, so Parts is read only on an attached container. Slices
            // go only into an empty container.
            error |= AttachedContainer != null && AttachedContainer.Parts.Count > 0 ? CuttingMachineError.AttachedContainerNotEmpty : CuttingMachineError.None;

            return error == CuttingMachineError.None;
        }

        public bool CanCutStartButton(out CustomCursor canCut, out CustomCursor cantCut) => CanCutStartButton(out canCut, out cantCut, out _);

        /// <summary>
        /// Used by the start button. It supplies the cursor for the clickable state and, from the
        /// error flags, the cursor that explains why a start is refused.
        /// </summary>
        public bool CanCutStartButton(out CustomCursor canCut, out CustomCursor cantCut, out CuttingMachineError error)
        {
            bool result = CanCut(out error);

            canCut = CustomCursor.SwitchButton;
            cantCut = SushiPresentationUtils.GetCustomCursorForCuttingMachineError(error);

            return result;
        }
                
        /// <summary>
        /// Starts one timed run if CanCut allows it. With InstantMachinesPizzaPerk unlocked, the 5
        /// s default becomes 2.5 s. The halving applies only here; a run resumed from a save
        /// continues from its stored remaining time.
        /// </summary>
        public void Cut()
        {
            if (!CanCut())
            {
                return;
            }

            float requestedCuttingSecondsTime = cuttingSecondsTime;
            
            if (SkillSystem.TryGetPerkStatic<InstantMachinesPizzaPerk>(out var perk) && perk.IsUnlock)
            {
                requestedCuttingSecondsTime /= 2f;
            }
            
            StartCoroutine(CuttingRoutine(requestedCuttingSecondsTime));
        }
        
        /// <summary>
        /// Discards all stored products unless a run is in progress.
        /// </summary>
        public void EmptyContent()
        {
            if (IsRunning)
            {
                return;
            }

            productPartStatsCollection.Clear();
        }
        
        /// <summary>
        /// Removes whole entries from the start of the list, where SpawnProducts slices first,
        /// until the removed grams reach the requested amount. The last removed entry goes
        /// entirely even if only part of it was needed. For entries of 100, 150 and 200 g with 250
        /// requested, 100 is removed (sum 100), then 150 (sum 250, at least 250), leaving 200.
        /// </summary>
        private void SubtractContents(float quantityToRemove)
        {
            float subtractedQuantity = 0;
            for (int i = productPartStatsCollection.Count - 1; i >= 0; i--)
            {
                float productPartStatQuantity = productPartStatsCollection[0].quantity;
                productPartStatsCollection.RemoveAt(0);
                subtractedQuantity += productPartStatQuantity;
                
                if (subtractedQuantity >= quantityToRemove)
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// The run itself: sets IsRunning and counts WorkingRemainingTime down once per frame. It
        /// then spawns slices, unlocks the container and removes the consumed stats before raising
        /// CuttingEnded. AfterLoad also restarts it with the saved remaining time.
        /// </summary>
        private IEnumerator CuttingRoutine(float cuttingTime)
        {
            IsRunning = true;
            WorkingRemainingTime = cuttingTime;
            
            CuttingStarted?.Invoke();

            UpdateElementsByActiveState(true);
            
            while (WorkingRemainingTime > 0)
            {
                UpdateActionRemainingTime();
                yield return null;
            }

            // Slices spawn while the container is still locked. IsRunning is cleared only
            // afterwards, so CanCut keeps refusing a new run until the slices are placed.
            float cuttedProductGramsWeight = SpawnProducts();
            IsRunning = false;
            UpdateElementsByActiveState(false);
            
            // Subtraction uses the grams of the pieces actually spawned, not the grams of the
            // stored entries.
            SubtractContents(cuttedProductGramsWeight);

            CuttingEnded?.Invoke();
        }
        
        /// <summary>
        /// Walks the stored entries in order, turning each into as many sliced products as its
        /// weight allows, until maxProductsSpawnedPerUse pieces exist. Returns the combined grams
        /// of all spawned pieces.
        /// </summary>
        private float SpawnProducts()
        {
            int alreadySpawnedProducts = 0;
            float spawnedProductsGramWeight = 0;
            foreach (var productPartStats in productPartStatsCollection)
            {
                int productId = productPartStats.productID;

                // The cap is checked before each entry, so once it is reached the remaining
                // entries are skipped.
                if (alreadySpawnedProducts >= maxProductsSpawnedPerUse)
                {
                    break;
                }
                
                // Entries whose ID has no sliced-product configuration are skipped and add no
                // grams.
                if (Game.Configurations.Sushi.SlicedProducts.IsProductValidForCutting(productId, out var resultCell))
                {
                    // With a cap of 20 and 18 pieces already spawned, this entry may add at most
                    // 2.
                    int maximalSpawningCount = maxProductsSpawnedPerUse - alreadySpawnedProducts;
                    int spawningCount = SpawnProducts(productPartStats, resultCell.GramsWeight, resultCell.SlicedProductID, maximalSpawningCount);
                    alreadySpawnedProducts += spawningCount;
                    spawnedProductsGramWeight += spawningCount * resultCell.GramsWeight;
                }

                LanleTix.Utils.Assert(alreadySpawnedProducts <= maxProductsSpawnedPerUse);
            }

            return spawnedProductsGramWeight;
        }
        
        /// <summary>
        /// Splits one entry into floor(quantity / singleInstanceQuantity) pieces, capped by
        /// maxSpawnCountAllowed. For example, 95 g with 20 g slices gives 4 pieces (80 g), and the
        /// remaining 15 g spawns nothing. Each created piece copies its source's thermal data,
        /// blends its textures and is attached inside AttachedContainer. Only successful creations
        /// are counted.
        /// </summary>
        private int SpawnProducts(ProductPartStats productPartStats, float singleInstanceQuantity, int targetProductId, int maxSpawnCountAllowed)
        {
            int quotient = Mathf.FloorToInt(productPartStats.quantity / singleInstanceQuantity);

            if (quotient > maxSpawnCountAllowed)
            {
                quotient = maxSpawnCountAllowed;
            }
            
            int spawningCount = 0;

            for (int i = 0; i < quotient; i++)
            {
                if (ProductTransformator.TryCreateObject(ObjectType.Product, targetProductId, AttachedContainer.MainSpawnPoint,
                        clickable =>
                        {
                            ProductPart createdProductPart = clickable.GetComponent<ProductPart>();
                            productPartStats.CopyThermalData(createdProductPart.stats);
                            createdProductPart.TriggerBlendTextures();
                            AttachedContainer.ContainsTrigger.Attach(createdProductPart.PhysicsController,
                                createdProductPart.GetComponent<MovableBackup>(), null);
                        }))
                {
                    spawningCount++;
                }
            }
            
            return spawningCount;
        }

        /// <summary>
        /// While running, the container spawn point is locked and the attached container's
        /// rigidbody ignores collisions. Passing false restores both.
        /// </summary>
        private void UpdateElementsByActiveState(bool active)
        {
            containerSpawnPoint.IsLocked = active;
            
            if (AttachedContainer != null)
            {
                AttachedContainer.PhysicsController.MoveRigidbody.detectCollisions = !active;
            }
        }
        
        /// <summary>
        /// Clamped at zero so that the loop in CuttingRoutine ends and the timer never shows
        /// negative time.
        /// </summary>
        private void UpdateActionRemainingTime()
        {
            WorkingRemainingTime = Mathf.Max(WorkingRemainingTime - Time.deltaTime, 0.0f);
        }
        
        private void HandleOnMovableUnregistered(IMovable obj)
        {
            containerSpawnPoint.gameObject.SetActive(true);
        }

        /// <summary>
        /// The container spawn point's object is hidden while a container sits on it and shown
        /// again once the container is removed.
        /// </summary>
        private void HandleOnMovableRegistered(IMovable obj)
        {
            containerSpawnPoint.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// On hover enter, sets shouldDisplayOnHover and starts DisplayOnHover; on exit, the flag
        /// is cleared.
        /// </summary>
        public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
        {
            base.OnHover(over, beforeClick, LookForRange);
            if (over)
            {
                shouldDisplayOnHover = true;
                StartCoroutine(DisplayOnHover(0));
            }
            else
            {
                shouldDisplayOnHover = false;
            }
        }

        /// <summary>
        /// The hover window is shown only while the machine is not itself attached to a movable in
        /// the player's hand.
        /// </summary>
        protected override void sendInfoToHoverWindow()
        {
            if (!IsAttachedToMovableInHand)
            {
                GUIKitchen.Me.hoverWindow.Show(this);
            }
        }

        /// <summary>
        /// Save state: the running flag, remaining time and stored stats. The constructor keeps a
        /// reference to the machine's live list rather than a copy.
        /// </summary>
        [Serializable]
        private class SushiCuttingMachineSave : ISavePack
        {
            public bool isRunning;
            public float actionRemainingTime;
            public List<ProductPartStats> productPartStats;
            
            /// <summary>
            /// Applies the saved state to the first SushiCuttingMachine from the object container
            /// and restarts the run coroutine if a run was in progress. Without an object
            /// container, nothing is applied.
            /// </summary>
            public void AfterLoad()
            {
                if (Game.KitchenServices?.ObjectContainer == null)
                {
                    return;
                }

                SushiCuttingMachine cutterMachine = Game.KitchenServices.ObjectContainer.GetObjects<SushiCuttingMachine>(true).FirstOrDefault();

                if (cutterMachine != null)
                {
                    cutterMachine.IsRunning = isRunning;
                    cutterMachine.WorkingRemainingTime = actionRemainingTime;
                    cutterMachine.productPartStatsCollection = productPartStats;

                    if (cutterMachine.IsRunning)
                    {
                        // CuttingRoutine sets IsRunning and raises CuttingStarted again, so the
                        // visuals resume their timer and sound.
                        cutterMachine.StartCoroutine(cutterMachine.CuttingRoutine(cutterMachine.WorkingRemainingTime));    
                    }
                }
            }

            public SushiCuttingMachineSave()
            { }
            
            public SushiCuttingMachineSave(SushiCuttingMachine cutter)
            {
                isRunning = cutter.IsRunning;
                actionRemainingTime = cutter.WorkingRemainingTime;
                productPartStats = cutter.productPartStatsCollection;
            }
            
            /// <summary>
            /// This pack has no binary part; it returns false with a null payload.
            /// </summary>
            public bool BinaryData(out int id, out byte[] data)
            {
                data = null;
                id = int.MinValue;
                return false;
            }

            public void DeserializeBinary(Dictionary<int, byte[]> data) { }

            public void BeforeSave() { }
        }
    }
}
