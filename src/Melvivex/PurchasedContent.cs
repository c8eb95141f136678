/*
 * Records the level and unit number of one purchased content item, both defaulting to -1.
 */
namespace Melvivex {
  /// <summary>
  /// 購入済コンテンツ
  /// </summary>
  public class PurchasedContent {
    public int Level { get; protected set; } = -1;

    public int UnitNo { get; protected set; } = -1;

    public PurchasedContent(int level, int unit_no) {
      this.Level = level;
      this.UnitNo = unit_no;
    }
  }
}
