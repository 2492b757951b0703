// Stand-in for the game's Item: an inventory or world item with the fields the loaded parts read.
namespace Terraria
{
  public class Item : Codable
  {
    public int type;
    public string name = "";
    public int stack;
    public int rare;

    public Item()
    {
      Bind("Global_Item");
    }
  }
}
