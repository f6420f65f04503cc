/*
 * Decides whether a rook-like piece may move from its own square (Cot, Hang) to a target (cot,
 * hang) on the shared 9-column, 10-row BanCo.ViTri grid. The move must stay on one row or column,
 * every square between must be empty, and the target may not hold a piece of the same side.
 * BanCo.ChieuTuong also calls it with an enemy general's square to test for check.
 */
namespace Syrevia.CoTuong
{
    public class Xe : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            // Nếu vị trí đến ngoài bàn cờ thì bỏ qua
            if (hang < 0 || hang > 9 || cot < 0 || cot > 8) 
                return false;
            // Targets that are neither on the same row nor on the same column are rejected here,
            // so each later branch handles a move along one row or one column.
            if (hang != Hang && cot != Cot) return false; 

            if (hang == Hang && cot >= 0 && cot <= 8)
            {
                if (cot > Cot) 
                {
                    // The loops scan only the squares strictly between start and target, so a
                    // piece on the target is judged by the capture test after them; e.g. from
                    // column 2 to column 6, columns 3, 4 and 5 must be empty.
                    for (int i = Cot + 1; i < cot; i++)
                        if (BanCo.ViTri[i, hang].TenQuanCo != eQuanCo.KHONG_CO)
                            return false;
                }
                if (cot < Cot)
                {                   
                    for (int i = cot + 1; i <= Cot - 1; i++)
                        if (BanCo.ViTri[i, hang].TenQuanCo != eQuanCo.KHONG_CO)
                            return false;
                }
                if (BanCo.ViTri[cot, hang].TenQuanCo != eQuanCo.KHONG_CO && BanCo.ViTri[cot, hang].Phe == Phe)
                    return false;

            }

            if (cot == Cot && hang >= 0 && hang <= 9)
            {
                if (hang > Hang)
                {
                    for (int i = Hang + 1; i < hang; i++)
                        if (BanCo.ViTri[cot, i].TenQuanCo != eQuanCo.KHONG_CO)
                           return false;
                }
                if (hang < Hang)
                {                    
                    for (int i = hang + 1; i <= Hang - 1; i++)
                        if (BanCo.ViTri[cot, i].TenQuanCo != eQuanCo.KHONG_CO)
                           return false;
                }
                if (BanCo.ViTri[cot, hang].TenQuanCo != eQuanCo.KHONG_CO && BanCo.ViTri[cot, hang].Phe == Phe)
                    return false;
            }

            // đặc biệt hai tướng đối nghịch không có vật cản ở giữa
            if (BanCo.PheDo.qTuong.Cot == BanCo.PheDen.qTuong.Cot
                && Cot == BanCo.PheDo.qTuong.Cot)
            {
                // When both generals share this piece's column, a sideways move off it is allowed
                // only if some other piece between the generals still blocks them. Example:
                // generals on rows 0 and 9 of column 4, rook at row 3 and nothing else in rows
                // 1–8; moving to (5,3) returns false.
                bool hasBlocker = false;
                if (cot != Cot)
                {
                    int min = BanCo.PheDo.qTuong.Hang;
                    int max = BanCo.PheDen.qTuong.Hang;
                    if (min > max)
                    {
                        min = max;
                        max = BanCo.PheDo.qTuong.Hang;
                    }
                    for (int i = min + 1; i < max; i++)
                    {
                        // The piece's own row is skipped because it is the one leaving the column.
                        if (i == Hang) continue;
                        if (BanCo.ViTri[Cot, i].TenQuanCo != eQuanCo.KHONG_CO)
                        {
                            hasBlocker = true;
                            break;
                        }
                    }
                    if (!hasBlocker) return false;
                }
            }
            return true;
        }
    }
}
