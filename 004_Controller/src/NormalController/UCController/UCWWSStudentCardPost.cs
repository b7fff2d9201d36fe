using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// WWS学生卡用户控制器
    /// </summary>
    public class UCWWSStudentCardPost:BaseNormalController
    {
        /// <summary>
        /// 取得审批状态
        /// </summary>
        /// <param name="wwscardid">WWSCardid</param>
        /// <returns>审批状态</returns>
        public CustomerDS GetDSWWSStudentCardAuditState(Guid wwscardid)
        {
            return CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
        }

        /// <summary>
        /// 更新顾客读取状态
        /// </summary>
        /// <param name="wwscardid">学生卡GUID</param>
        public void UpdateCustomReadState(Guid wwscardid)
        {
            // These defaults are never saved, because nothing is written unless a state row
            // exists.
            string idValid = "";        //身份证验证结果
            string studentValid = "";   //学生证验证结果
            string comment = "";        //审批说明
            string auditor = "";        //审批人
            DateTime effDate = DateTime.Now;        //有效期
            DateTime auditDate = DateTime.Now;      //审批日期

            //取得以前的数据
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count != 0)
            {
                CustomerDS.WWSStudentCardAuditStateRow dr = ds.WWSStudentCardAuditState[0];
                idValid = dr.IsIDCardValid;
                studentValid = dr.IsStudentCardValid;
                comment = dr.Comment;
                auditor = dr.Auditor;
                effDate = dr.EffectDate;
                auditDate = dr.AuditDate;
                // The state is rewritten with its own values. Only the last argument changes, and
                // every save in this class passes string.Empty there.
                CustomerLogicManager.Instance.SaveWWSStudentCardAuditState(wwscardid, idValid, studentValid,
                    comment, auditor, effDate, auditDate, string.Empty);
            }
        }

        /// <summary>
        /// 顾客显示的要更新的信息
        /// </summary>
        /// <param name="wwscardid">学生卡ID</param>
        /// <returns>结果</returns>
        public bool IsCustomUnRead(Guid wwscardid)
        {
            bool isunread = false;
            //取得以前的数据
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count != 0)
            {
                CustomerDS.WWSStudentCardAuditStateRow dr = ds.WWSStudentCardAuditState[0];
                // Returns true only when the flag is exactly "Y"; any other value or a missing row
                // gives false.
                if (dr.IsUserRead == "Y")
                    isunread = true;
            }
            return isunread;
        }

        /// <summary>
        /// 提交WWS验证数据，准备审核
        /// </summary>
        /// <param name="wwscardid">WWSCardID</param>
        public void SubmitAuditData(Guid wwscardid)
        {
            string idValid = "";        //身份证验证结果
            string studentValid = "";   //学生证验证结果
            string comment = "";        //审批说明
            string auditor = "";        //审批人
            DateTime effDate = DateTime.Now;        //有效期
            // With no earlier state, the audit date falls back to 1980-01-01.
            DateTime auditDate = new DateTime(1980,1,1);      //审批日期

            //取得以前的数据
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count != 0)
            {
                CustomerDS.WWSStudentCardAuditStateRow dr = ds.WWSStudentCardAuditState[0];
                idValid = dr.IsIDCardValid;
                studentValid = dr.IsStudentCardValid;
                comment = dr.Comment;
                auditor = dr.Auditor;
                // The effective date is not copied and is always saved as now.
                auditDate = dr.AuditDate;
            }

            // Missing flags become "S" and "N" flags become "R", and any other value is kept.
            // Earlier ID "N" and student "" are saved as "R" and "S".
            if (idValid == "")
            {
                idValid = "S";
            }
            if (idValid == "N")
            {
                idValid = "R";
            }
            if (studentValid == "")
            {
                studentValid = "S";
            }
            if (studentValid == "N")
            {
                studentValid = "R";
            }
 
            CustomerLogicManager.Instance.SaveWWSStudentCardAuditState(wwscardid, idValid, studentValid,
                        comment, auditor, effDate, auditDate, string.Empty);
        }

        /// <summary>
        /// 上传身份证号
        /// </summary>
        /// <param name="wwscardid">WWSCardid</param>
        public void UploadIDCard(Guid wwscardid)
        {
            string idValid = "";        //身份证验证结果
            string studentValid = "";   //学生证验证结果
            string comment = "";        //审批说明
            string auditor = "";        //审批人
            DateTime effDate = DateTime.Now;        //有效期
            DateTime auditDate = new DateTime(1980, 1, 1);      //审批日期

            //取得以前的数据
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count != 0)
            {
                CustomerDS.WWSStudentCardAuditStateRow dr = ds.WWSStudentCardAuditState[0];
                idValid = dr.IsIDCardValid;
                studentValid = dr.IsStudentCardValid;
                comment = dr.Comment;
                auditor = dr.Auditor;
                effDate = dr.EffectDate;
                auditDate = dr.AuditDate;
            }
            // Only the ID flag moves from "N" to "R". The student flag is saved unchanged, even
            // when empty.
            if (idValid == "N")
            {
                idValid = "R";
            }

            // With no earlier row, empty flags are saved with the effective date set to now and
            // the audit date set to 1980-01-01.
            CustomerLogicManager.Instance.SaveWWSStudentCardAuditState(wwscardid, idValid, studentValid,
                        comment, auditor, effDate, auditDate, string.Empty);

        }

        /// <summary>
        /// 上传学生证
        /// </summary>
        /// <param name="wwscardid">WWSCardID</param>
        public void UploadStudentCard(Guid wwscardid)
        {
            string idValid = "";        //身份证验证结果
            string studentValid = "";   //学生证验证结果
            string comment = "";        //审批说明
            string auditor = "";        //审批人
            // These defaults are the reverse of UploadIDCard: the effective date is 1980-01-01 and
            // the audit date is now.
            DateTime effDate = new DateTime(1980, 1, 1);        //有效期
            DateTime auditDate = DateTime.Now;      //审批日期

            //取得以前的数据
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count != 0)
            {
                CustomerDS.WWSStudentCardAuditStateRow dr = ds.WWSStudentCardAuditState[0];
                idValid = dr.IsIDCardValid;
                studentValid = dr.IsStudentCardValid;
                comment = dr.Comment;
                auditor = dr.Auditor;
                effDate = dr.EffectDate;
                auditDate = dr.AuditDate;
            }

            // Only the student flag moves from "N" to "R". The ID flag is saved unchanged.
            if (studentValid == "N")
            {
                studentValid = "R";
            }


            CustomerLogicManager.Instance.SaveWWSStudentCardAuditState(wwscardid, idValid, studentValid,
                        comment, auditor, effDate, auditDate, string.Empty);

        }


        /// <summary>
        /// 取得学校数据
        /// </summary>
        /// <returns></returns>
        public CustomerDS.SchoolMasterDataTable GetSchoolMaster()
        {
            return CustomerLogicManager.Instance.GetDTSchoolMaster();
        }

        /// <summary>
        /// 取得WWS学生卡信息
        /// </summary>
        /// <param name="wwscardid">WWSCardid</param>
        /// <returns></returns>
        public CustomerDS GetDSWWSStudentCardInfo(Guid wwscardid)
        {
            return CustomerLogicManager.Instance.GetDSWWSStudentCardInfo(wwscardid);
        }

        /// <summary>
        /// 保存WWS学生卡信息
        /// </summary>
        /// <param name="wwscard">WWSCardid</param>
        /// <param name="schoolID">学校代码</param>
        /// <param name="studentCardID">学生卡号</param>
        /// <param name="gradeDate">毕业时间</param>
        public void SaveWWSStudentCardInfo(Guid wwscard, int schoolID, string studentCardID, DateTime gradeDate)
        {
            CustomerLogicManager.Instance.SaveWWSStudentCardInfo(wwscard, schoolID, studentCardID, gradeDate);
        }

        /// <summary>
        /// 检查是否是学生
        /// </summary>
        /// <param name="customID">顾客编号</param>
        /// <returns></returns>
        public bool IsWWSStudentCardID(Guid customID)
        {
            bool ret = false;
            // customID is a customer number, which is first resolved to a card GUID within the
            // current market.
            Guid wwsCardID=GetWWSStudentCardID(customID);
            // With no card, this returns false without reading card info.
            if (wwsCardID == Guid.Empty) return ret;
            
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardInfo(wwsCardID);
            // Any info row at all counts as a student.
            if (ds.WWSStudentCardInfo.Count > 0) 
                ret = true;
            return ret;
        }

        /// <summary>
        /// 检查学生卡是否合法
        /// </summary>
        /// <param name="wwscardid"></param>
        /// <returns></returns>
        public bool IsWWSStudentCardPass(Guid wwscardid)
        {
            bool ret = false;
            CustomerDS ds = CustomerLogicManager.Instance.GetDSWWSStudentCardAuditState(wwscardid);
            if (ds.WWSStudentCardAuditState.Count > 0)
            {
                // Only the first row's student flag is checked, and only "Y" passes. The ID card
                // flag is ignored.
                if (ds.WWSStudentCardAuditState[0].IsStudentCardValid == "Y")
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 取得WWS学生卡
        /// </summary>
        /// <param name="customID">顾客编号</param>
        /// <returns>WWSCardid</returns>
        public Guid GetWWSStudentCardID(Guid customID)
        {
            // This overload is scoped to the current market, unlike the card-number lookup in
            // UCUIDLoginController.
            return CustomerLogicManager.Instance.GetWWSCustomerGUID(customID,this.CurrentMarketID);
        }

        /// <summary>
        /// 检查身份证已经存在
        /// </summary>
        /// <param name="customID">顾客编号</param>
        /// <param name="IDCardNO">身份证号码</param>
        /// <returns>结果</returns>
        public bool IsExistsIDCard(Guid customID,string IDCardNO)
        {
            return  CustomerLogicManager.Instance.IsExistsIDNO(customID ,IDCardNO);
        }

        /// <summary>
        /// 增加顾客EMoney
        /// </summary>
        /// <param name="customID">顾客编号</param>
        /// <param name="wwscardno">WWSCardNO</param>
        public void AddEMoney(Guid customID,string wwscardno)
        {
            // A fixed 5 is credited under the current brand and market.
            CustomerLogicManager.Instance.AddCustomerEMoney(customID,this.CurrentBrandID,this.CurrentMarketID,5m,wwscardno);

        }
    }
}
