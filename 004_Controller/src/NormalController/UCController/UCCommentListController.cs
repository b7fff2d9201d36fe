/*
 * Controllers for a comment list and for comment posting both delegate to TDesignManager.Instance:
 * one fetches the comment dataset for an object ID, the other submits comments. Posting from plain
 * fields strips some keywords, rejects certain content, wraps the text in a one-row ObjectComment
 * table and passes it to the table overload, returning the new comment GUID or Guid.Empty.
 */
using System;
using System.Text.RegularExpressions;

using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCommentList的Controller.
    /// </summary>
    public class UCCommentListController : BaseNormalController
    {
        /// <summary>
        /// 取得指定对象的评论表
        /// </summary>
        public TDesignDS GetCommentList(Guid objectID)
        {
            TDesignDS ds = TDesignManager.Instance.GetObjectComments(objectID);
            return ds;
        }
    }

    /// <summary>
    /// UCCommentPost的Controller.
    /// </summary>
    public class UCCommentPostController : BaseNormalController
    {
        #region 外围方法
        public bool PostComment(TDesignDS.ObjectCommentDataTable ObjectComment)
        {
            return TDesignManager.Instance.PostComment(ObjectComment);
        }

        public Guid PostComment(Guid objectID, string objectType, string content, Guid author)
        {
            // Removes whole words only, ignoring case: "Select this" becomes " this", but
            // "selection" is kept because \b needs a word boundary.
            content = Regex.Replace(content, @"\b(UPDATE|DELETE|INSERT|SELECT|DROP|ALTER)\b", "", RegexOptions.IgnoreCase);
            if ((content.IndexOf("<") >= 0) || (content.IndexOf(">") >= 0))
            {
                return Guid.Empty;
            }
            else if (content.Length >= 500)
            {
                // The length check runs on the stripped text, so 499 characters pass and 500 fail.
                return Guid.Empty;
            }
            else
            {
                TDesignDS.ObjectCommentDataTable objectComment = new TDesignDS.ObjectCommentDataTable();
                TDesignDS.ObjectCommentRow newObjectComment = objectComment.NewObjectCommentRow();

                newObjectComment.ReferenceObjectGuid = objectID;
                newObjectComment.ReferenceObjectType = objectType;
                // The GUID is made here, before posting, so it can be returned once the post
                // succeeds.
                newObjectComment.CommentGuid = Guid.NewGuid();
                newObjectComment.Content = content;
                newObjectComment.Author = author;
                newObjectComment.CreateDate = DateTime.Now;
                newObjectComment.Cancel = "";

                objectComment.AddObjectCommentRow(newObjectComment);

                // Guid.Empty is returned when this call reports false, the same value as for
                // rejected content.
                bool result = PostComment(objectComment);
                Guid commentGuid = Guid.Empty;

                if (result)
                    commentGuid = newObjectComment.CommentGuid;

                return commentGuid;
            }
        }
        #endregion
    }
}
