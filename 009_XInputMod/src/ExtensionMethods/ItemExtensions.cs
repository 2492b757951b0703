using Terraria;

namespace ExtensionMethods
{
    public static class ItemExtensions
    {
        /// <summary>
        /// An empty slot holds an item of type 0.
        /// </summary>
        public static bool IsBlankItem(this Item item)
        {
            return item.type == 0;
        }
    }
}
