using System;

namespace DRAMELIO.RT.Precision
{
    /// <summary>
    /// 精度检测点：野外检测坐标、模型量测坐标及两者的平面、高程较差
    /// </summary>
    public class PrecisionInfo
    {
        /// <summary>
        /// Backing fields let each setter recompute the differences. Their default of 0 is what the
        /// update methods treat as "not measured".
        /// </summary>
        private double checkX, checkY, checkZ, modelX, modelY, modelZ;

        /// <summary>
        /// 点号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }

        /// <summary>
        /// 检测点X
        /// </summary>
        public double CheckX { get => checkX; set { checkX = value; UpdatePlaneDiff(); } }

        /// <summary>
        /// 检测点Y
        /// </summary>
        public double CheckY { get => checkY; set { checkY = value; UpdatePlaneDiff(); } }

        /// <summary>
        /// 检测点Z
        /// </summary>
        public double CheckZ { get => checkZ; set { checkZ = value; UpdateElevationDiff(); } }

        /// <summary>
        /// 模型量测X
        /// </summary>
        public double ModelX { get => modelX; set { modelX = value; UpdatePlaneDiff(); } }

        /// <summary>
        /// 模型量测Y
        /// </summary>
        public double ModelY { get => modelY; set { modelY = value; UpdatePlaneDiff(); } }

        /// <summary>
        /// 模型量测Z
        /// </summary>
        public double ModelZ { get => modelZ; set { modelZ = value; UpdateElevationDiff(); } }

        /// <summary>
        /// 平面较差（检测点与模型点的平面距离；模型点未量测时为0）
        /// </summary>
        public double PlaneDiff { get; set; }

        /// <summary>
        /// 高程较差（模型高程减检测高程；模型点未量测时为0）
        /// </summary>
        public double ElevationDiff { get; set; }

        /// <summary>
        /// Called by all four X and Y setters, so PlaneDiff always reflects the latest horizontal
        /// coordinates unless it is assigned directly afterwards.
        /// </summary>
        private void UpdatePlaneDiff()
        {
            // The distance is computed only when the model X and Y are not both zero. For example,
            // check (100, 200) and model (103, 204) give sqrt(9 + 16) = 5.
            PlaneDiff = modelX == 0 && modelY == 0 ? 0 : Math.Sqrt((modelX - checkX) * (modelX - checkX) + (modelY - checkY) * (modelY - checkY));
        }

        private void UpdateElevationDiff()
        {
            // The result is signed, model minus check; for example, model 12.3 and check 12.0 give
            // about 0.3. A model Z of exactly 0 gives 0.
            ElevationDiff = modelZ == 0 ? 0 : modelZ - checkZ;
        }
    }
}
