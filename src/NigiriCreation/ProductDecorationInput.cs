/*
 * Says where a product for decoration comes from: a specific selected part, the spawner for an ID,
 * or any possible source. The setters are private, so the three static factories are the only way
 * to build one.
 */
namespace Sushi.NigiriCreation
{
    public class ProductDecorationInput
    {
        public ProductSourceType ProductSource { get; private set; }
        public ProductPart SelectedProductPart { get; private set; }
        public int ProductId { get; private set; }

        /// <summary>
        /// The ID is read from the given part, so productPart must not be null.
        /// </summary>
        public static ProductDecorationInput GetUseSelectedProduct(ProductPart productPart)
        {
            return new ProductDecorationInput()
            {
                ProductSource = ProductSourceType.SelectedProductPart,
                SelectedProductPart = productPart,
                ProductId = productPart.ID
            };
        }

        /// <summary>
        /// This factory and GetUseAny both leave SelectedProductPart null and differ only in the
        /// source type.
        /// </summary>
        public static ProductDecorationInput GetUseSpawner(int productId)
        {
            return new ProductDecorationInput()
            {
                ProductSource = ProductSourceType.FromSpawner,
                SelectedProductPart = null,
                ProductId = productId
            };
        }

        public static ProductDecorationInput GetUseAny(int productId)
        {
            return new ProductDecorationInput()
            {
                ProductSource = ProductSourceType.AnyPossible,
                SelectedProductPart = null,
                ProductId = productId
            };
        }
    }
}
