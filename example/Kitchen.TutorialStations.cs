/*
 * The example's stations that the tutorial triggers look up or listen to and no other station
 * holds: the rice cooker and oke, the rolling mat, the tamagoyaki pan, the tempura container, the
 * fish cutting board, the maki and sushi knives with the places each belongs to (knife context
 * triggers), and the delivery room's door.
 */
using CS.InteractableDoor;
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public RiceCooker RiceCooker { get; private set; }
        public KnifeBetter MakiKnife { get; private set; }
        public KnifeBetter SushiKnife { get; private set; }
        public SushiKnifeContextTrigger SushiKnifeContext { get; private set; }

        partial void BuildTutorialStations()
        {
            RiceCooker = Add<RiceCooker>("RiceCooker", new Vector3(1.5f, 0f, -1.5f));
            Add<SushiOke>("Oke", new Vector3(3f, 0f, -1.5f));
            Add<RollingMat>("RollingMat", new Vector3(4.5f, 0f, -1.5f));
            Add<TamagoyakiPan>("TamagoyakiPan", new Vector3(6f, 0f, -1.5f));
            Add<TempuraContainer>("TempuraContainer", new Vector3(7.5f, 0f, -1.5f));
            Add<FishCuttingBoard>("FishCuttingBoard", new Vector3(1.5f, 0f, 0f));
            SushiKnife = Add<KnifeBetter>("SushiKnife", new Vector3(3f, 0f, 0f));
            SushiKnife.assetId = (int) ProductID.SushiKnifeBetter;
            MakiKnife = Add<KnifeBetter>("MakiKnife", new Vector3(4.5f, 0f, 0f));
            MakiKnife.assetId = (int) ProductID.KnifeForMaki;
            SushiKnifeContext = Add<SushiKnifeContextTrigger>("SushiKnifeContext", new Vector3(6f, 0f, 0f));
            Wire(SushiKnifeContext, "knifeAssetId", (int) ProductID.SushiKnifeBetter);
            Wire(Add<SushiKnifeContextTrigger>("MakiKnifeContext", new Vector3(7.5f, 0f, 0f)), "knifeAssetId", (int) ProductID.KnifeForMaki);
            Add<InteractableDoorController>("Door", new Vector3(0f, 0f, 0f));
        }
    }
}
