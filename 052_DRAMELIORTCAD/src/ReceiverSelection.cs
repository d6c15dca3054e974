/*
 * Undoes and redoes one edit of drawing entities inside a transaction on the stored Database. The
 * case is chosen from the counts of the snapshot lists. No old and some new entities means
 * entities were added: redo unerases Newids and undo erases them. Some old and no new means
 * entities were deleted: redo erases Objids and undo unerases them. Any other case is a
 * modification: each entity is overwritten with CopyFrom from the snapshot at the same index.
 * After every attempt the helper device is updated and invalidated so the view is redrawn.
 */
using System;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using Teigha.GraphicsSystem;
using System.Windows.Forms;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.RT.CAD.CADExtension;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// 撤销重做操作实现类
    /// </summary>
    public class ReceiverSelection : Command
    {
        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_newid"></param>
        /// <param name="_oldEnt"></param>
        /// <param name="_newEnt"></param>
        /// <param name="_database"></param>
        /// <param name="_helperDevice"></param>
        public ReceiverSelection(ObjectIdCollection _id, ObjectIdCollection _newid, List<Entity> _oldEnt, List<Entity> _newEnt, ref Database _database, ref LayoutHelperDevice _helperDevice)
        {
            // The collections and lists are stored as references, not copied, so later changes by
            // the caller show up here. The ref parameters are only read.
            Objids = _id;
            Newids = _newid;
            database = _database;
            helperDevice = _helperDevice;
            OldEnts = _oldEnt;
            NewEnts = _newEnt;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 重做操作
        /// </summary>
        public void execute()
        {
            // All changes share one transaction, so either every entity is changed or, after an
            // exception, none is.
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                try
                {
                    if (OldEnts.Count == 0 && NewEnts.Count > 0)
                    {
                        foreach (ObjectId id in Newids)
                        {
                            // ForWrite with openErased true lets an added entity that undo erased
                            // be opened and brought back with Erase(false).
                            Entity ent = id.ReadObjectId(OpenMode.ForWrite,true,true) as Entity;
                            if (ent == null)
                            {
                                continue;
                            }
                            ent.Erase(false);
                            ent.Dispose();
                        }
                    }
                    else if (OldEnts.Count > 0 && NewEnts.Count == 0)
                    {
                        foreach (ObjectId id in Objids)
                        {
                            Entity ent = id.ReadObjectId(OpenMode.ForWrite, true, true) as Entity;
                            if (ent == null)
                            {
                                continue;
                            }
                            ent.Erase(true);
                            ent.Dispose();
                        }
                    }
                    else
                    {
                        // Objids[i] is paired with NewEnts[i], so NewEnts needs at least as many
                        // entries as Objids. For example, two ids need two snapshots.
                        for (int i = 0; i < Objids.Count; i++)
                        {
                            Entity ent = Objids[i].ReadObjectId(OpenMode.ForWrite, true, true) as Entity;
                            if (ent == null)
                            {
                                continue;
                            }
                            // CopyFrom overwrites the live entity with the stored after-edit
                            // snapshot.
                            ent.CopyFrom(NewEnts[i]);
                            ent.Dispose();
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // execute reports a failure in a message box, while undo writes it to the log.
                    transaction.Abort();
                    MessageBox.Show("未能执行操作！" + Environment.NewLine + "错误信息：" + ex.Message);
                }
            }

            // The redraw happens even when the transaction was aborted.
            if (helperDevice != null)
            {
                helperDevice.Update();
                helperDevice.Invalidate();
            }
        }
        /// <summary>
        /// 撤销操作
        /// </summary>
        public void undo()
        {
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                try
                {
                    if (OldEnts.Count == 0 && NewEnts.Count > 0)
                    {
                        foreach (ObjectId id in Newids)
                        {
                            Entity ent = id.ReadObjectId(OpenMode.ForWrite, true, true) as Entity;
                            if (ent == null)
                            {
                                continue;
                            }
                            // Undoing an addition erases the added entities, so a later redo can
                            // open them and unerase them.
                            ent.Erase(true);
                            ent.Dispose();
                        }
                    }
                    else if (OldEnts.Count > 0 && NewEnts.Count == 0)
                    {
                        foreach (ObjectId id in Objids)
                        {
                            // Only ids that are erased are restored; null ids and ids that are
                            // still live are skipped.
                            if (id.IsNull || !id.IsErased)
                            {
                                continue;
                            }
                            Entity ent = id.ReadObjectId(OpenMode.ForWrite,true,true) as Entity;
                            // A null result is skipped; unlike the other branches, the entity is
                            // not disposed.
                            if (ent == null)
                            {
                                continue;
                            }
                            ent.Erase(false);
                        }
                    }
                    else
                    {
                        // Undo pairs Newids[i] with the before-edit snapshot OldEnts[i], the
                        // reverse of redo's pairing of Objids with NewEnts.
                        for (int i = 0; i < Newids.Count; i++)
                        {
                            Entity ent = Newids[i].ReadObjectId(OpenMode.ForWrite, true, true) as Entity;
                            if (ent == null)
                            {
                                continue;
                            }
                            ent.CopyFrom(OldEnts[i]);
                            ent.Dispose();
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Abort();
                    LogHelper.Error("未能执行操作！" + Environment.NewLine + "错误信息：" + ex.Message, "Error");
                }
            }
            if (helperDevice != null)
            {
                helperDevice.Update();
                helperDevice.Invalidate();
            }
        }

        private LayoutHelperDevice helperDevice;
        /// <summary>
        /// Disposes every non-null snapshot entity in both lists. It is called when the command
        /// leaves InvokerCommad's history.
        /// </summary>
        public void clear()
        {
            foreach (Entity ent in OldEnts)
            {
                if (ent != null) ent.Dispose();
            }
            foreach (Entity ent in NewEnts)
            {
                if (ent != null) ent.Dispose();
            }
        }
        #endregion
        /// <summary>
        /// 变化前的实体
        /// </summary>
        private List<Entity> OldEnts;
        /// <summary>
        /// 变化后的实体
        /// </summary>
        private List<Entity> NewEnts;
        /// <summary>
        /// 变化前的实体Id
        /// </summary>
        private ObjectIdCollection Objids;
        /// <summary>
        /// 变化后的实体Id
        /// </summary>
        private ObjectIdCollection Newids;
        /// <summary>
        /// This is the database whose TransactionManager execute and undo open their transactions
        /// on.
        /// </summary>
        private Database database = null;
    }
}
