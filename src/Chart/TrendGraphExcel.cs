namespace RenleTix.Chart
{
    // 报表用的纵向趋势图，即 TrendGraph 本身
    public class TrendGraphExcel : TrendGraph { }
}
