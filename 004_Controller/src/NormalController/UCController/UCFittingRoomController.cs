/*
 * Builds the fitting-room pictures for one customer on one machine and answers questions about
 * what is in the fitting room. Init must run first, because it sets the machine ID and the two
 * photo folders, and every file path is built from those folders through GetPathInFolder. One
 * composing path takes four explicit style and color slots, layers sharpened cloth images over a
 * model and a background, and caches the result as a JPEG named by GenResultFileName. The other
 * path reads the worn items from FittingRoomManager, caches a PNG model composite, and then writes
 * a sized JPEG. Photo history and the favor list reuse the same file names and photo-existence
 * checks.
 */
using System;
using System.Data;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// The class handle UI Logic for Fitting Room page.
    /// </summary>
    /// <remarks>
    /// Notes to inheritors: When inheriting from 
    /// <see cref="UCFittingRoomController" />, be aware of the implications for 
    /// static abstraction.  
    /// </remarks>
    public class UCFittingRoomController : BaseNormalController
    {
        #region Constructor \ Destructor
        /// <summary>
        /// Instantiation of the <see cref="UCFittingRoomController" /> class.
        /// </summary>
        public UCFittingRoomController()
		{
		}
        #endregion
        #region Public Methods
        /// <summary>
        /// Initialize the controller with parameter which can't be gotten from session.
        /// </summary>
        /// <param name="machineGuid">Current machine ID(in member server).</param>
        /// <param name="fittingRoomPhotoPathLoacl">The physical path in the member server where the uploaded photo in fitting room are stor.</param>
        /// <param name="productPhotoPathLocal">The physical path in the member server where the merchandise photos are stor.</param>
        public void Init(Guid machineGuid, string fittingRoomPhotoPathLoacl, string productPhotoPathLocal)
        {
            // The members that test _bInit throw until this method finishes, so Init must be
            // called before FittingRoomController, FittingRoom, GetLastAddInStyleColorModel or
            // either GetFavorDSByFittingRoom.
            _machineGuid = machineGuid;
            // 未给出路径时取设置 FittingRoomPhotoPath / ProductPhotoPath
            _fittingRoomPhotoPath = String.IsNullOrEmpty(fittingRoomPhotoPathLoacl) ? System.Configuration.ConfigurationManager.AppSettings["FittingRoomPhotoPath"] : fittingRoomPhotoPathLoacl;
            _productPhotoPath = String.IsNullOrEmpty(productPhotoPathLocal) ? System.Configuration.ConfigurationManager.AppSettings["ProductPhotoPath"] : productPhotoPathLocal;
            this._bInit = true;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Serive controller to calling member service.
        /// </summary>
        public SCFittingRoomController FittingRoomController
        {
            get
            {
                if (!_bInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                // Each read of this property creates and initializes a new service controller from
                // the current market, language, customer and promotion code. A caller that needs
                // one instance must keep the returned reference.
                SCFittingRoomController sc = NormalControllerFactory<SCFittingRoomController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                sc.Init(_machineGuid);
                return sc;
            }
        }
        public FittingRoomDS FittingRoom
        {
            get
            {
                if (!_bInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                // The data set is fetched by market, customer and machine ID on every read, and
                // this class keeps no copy of it.
                return FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, _machineGuid);
            }
        }
        /// <summary>
        /// 获取有效的商品数目
        /// </summary>
        public int InFittingRoomCount
        {
            get
            {
                // Counts the rows that are not cancelled and have at least one matching product
                // photo on disk. This getter does not test _bInit.
                int result = 0;
                FittingRoomDS ds = FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, this._machineGuid);
                foreach (FittingRoomDS.StyleColorInFittingRoomRow stylecolor in ds.StyleColorInFittingRoom)
                {
                    if (stylecolor.Cancel != "Y")
                    {
                        bool result1 = false;
                        // Four files are tried in order: the old-format photo for model "1" and
                        // "0", then the new-format photo for model "1" and "0" with direction "1".
                        // For example, style S1, color C1, model 0 gives S1\afitC101.png. A row
                        // counts once however many of the four files exist.
                        if (CheckExistsModelPhoto(stylecolor.StyleID, stylecolor.ColorID, "1") || CheckExistsModelPhoto(stylecolor.StyleID, stylecolor.ColorID, "0") || CheckExistsNewModelPhoto(stylecolor.StyleID, stylecolor.ColorID, "1", "1") || CheckExistsNewModelPhoto(stylecolor.StyleID, stylecolor.ColorID, "0", "1"))
                        {
                            result1 = true;
                        }
                        if (result1)
                        {
                            result++;
                        }
                    }
                }
                return result;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// 清空试衣间
        /// </summary>
        public void FlushFittingRoom()
        {
            // Rows are cancelled by setting Cancel to "Y" rather than being removed.
            // InFittingRoomCount and GetFavorDSByFittingRoom skip rows marked this way.
            FittingRoomDS ds = FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, _machineGuid);
            foreach (FittingRoomDS.StyleColorInFittingRoomRow stylecolor in ds.StyleColorInFittingRoom)
            {
                stylecolor.Cancel = "Y";
            }
            // Worn items are removed before the cancelled rows are written back through
            // UpdateFittingRoomDS. The empty place string is passed to the manager unchanged.
            this.FlushFittingOn(string.Empty);
            FittingRoomManager.Instance.UpdateFittingRoomDS(ds, CurrentMarketID, CustomerGuid, this._machineGuid);
        }
        /// <summary>
        /// 清空试衣间正在穿的内容
        /// </summary>
        public void FlushFittingOn(string Place)
        {
            // Place is forwarded as given, and FlushFittingRoom passes an empty string here.
            FittingRoomManager.Instance.RemoveAllFittingOn(CustomerGuid, this._machineGuid, Place, CurrentMarketID);
        }
        /// <summary>
        /// 获取试衣间中最后添加进来的模特类型
        /// </summary>
        /// <returns></returns>
        public string GetLastAddInStyleColorModel()
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }
            FittingRoomDS ds = FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, _machineGuid);
            // An empty fitting room returns "". The parameterless GetFavorDSByFittingRoom then
            // passes that empty string on as the model.
            if (ds.StyleColorInFittingRoom.Count<=0)
            {
                return "";
            }
            // Sorting the default view by CreateDate descending puts the newest row at index 0.
            // Cancelled rows are not filtered out at this step.
            ds.StyleColorInFittingRoom.DefaultView.Sort = "CreateDate desc";
            FittingRoomDS.StyleColorInFittingRoomRow currRow = (FittingRoomDS.StyleColorInFittingRoomRow)ds.StyleColorInFittingRoom.DefaultView[0].Row;
            // Model "1" is chosen when its old-format photo exists, otherwise model "0" if its
            // photo exists. Model "1" is also the fallback when neither file is found.
            if (CheckExistsModelPhoto(currRow.StyleID, currRow.ColorID, "1"))
            {
                return "1";
            }
            else if (CheckExistsModelPhoto(currRow.StyleID, currRow.ColorID, "0"))
            {
                return "0";
            }
            else
            {
                return "1";
            }
        }
        /// <summary>
        /// 获取试衣间中指定款式的商品准备显示在favor栏中
        /// </summary>
        /// <returns></returns>
        public SCYourFavorControllerDS GetFavorDSByFittingRoom(string model)
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }
            SCYourFavorControllerDS resultds = new SCYourFavorControllerDS();
            FittingRoomDS ds = FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, _machineGuid);
            int rank = 0;
            // Only rows that are not cancelled and have an old-format photo for the requested
            // model are added. Rank stays 0 for each row, and the names are left empty.
            foreach (FittingRoomDS.StyleColorInFittingRoomRow stylecolor in ds.StyleColorInFittingRoom)
            {
                if ((stylecolor.Cancel != "Y") && CheckExistsModelPhoto(stylecolor.StyleID, stylecolor.ColorID, model))
                {
                    ProductDS pds = ProductManager.Instance.GetDSStyleAttribute(stylecolor.StyleID, CurrentMarketID, CurrentLanguage);
                    SCYourFavorControllerDS.ProductRow newrow = resultds.Product.NewProductRow();
                    newrow.ProductID = stylecolor.StyleID;
                    newrow.ColorID = stylecolor.ColorID;
                    newrow.ProductName = "";
                    newrow.ColorName = "";
                    // Place comes from the first StyleAttribute row of the style, so a style with
                    // no attribute rows throws at this index.
                    ProductDS.StyleAttributeRow styleatt = pds.StyleAttribute[0];
                    newrow.Place = styleatt.Place;
                    newrow.Rank = rank;
                    newrow.IsNew = "N";
                    resultds.Product.AddProductRow(newrow);
                }
            }
            return resultds;
        }
        /// <summary>
        /// 获取试衣间中最后添加进来的模特类型的商品专题
        /// </summary>
        /// <returns></returns>
        public SCYourFavorControllerDS GetFavorDSByFittingRoom()
        {
            // The model used is the one GetLastAddInStyleColorModel picks from the newest row.
            return GetFavorDSByFittingRoom(GetLastAddInStyleColorModel());
        }
        //--------------------------------------------------------
        //图片生成处理
        //--------------------------------------------------------
        /// <summary>
        /// 检查相应的图片是存在
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool CheckExistsModelPhoto(string styleID, string colorID, string model)
        {
            // Builds the old-format photo name: the style folder, then "afit", the color, the
            // model and a fixed "1". For example, style S1, color C1, model 1 gives
            // S1\afitC111.png under the product photo folder.
            string path = GetPathInFolder(_productPhotoPath, styleID + "\\" + string.Format("{0}{1}{2}{3}.png", "afit",  colorID, model,"1"));
            FileInfo fileInfo = new FileInfo(path);
            return fileInfo.Exists;
        }
        /// <summary>
        /// 检查相应的图片是存在
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool CheckExistsNewModelPhoto(string styleID, string colorID, string model, string dir)
        {
            // Builds the new-format name from the color, model and direction plus fixed parts. For
            // example, style S1, color C1, model 0, dir 1 gives S1\C1_5_0_1_0240_0800.png, the
            // same name GenClothBitmap loads in new mode.
            string path = GetPathInFolder(_productPhotoPath, styleID + "\\" + string.Format("{0}_5_{1}_{2}_0240_0800.png", colorID, model, dir));
            FileInfo fileInfo = new FileInfo(path);
            return fileInfo.Exists;
        }
        /// <summary>
        /// 组合试衣间图片，并获取文件完整名称
        /// </summary>
        /// <returns></returns>
        public string GetFittingImageFile(string model, string direction, string outerStyle, string outerColor, string topStyle, string topColor, string bottomStyle, string bottomColor, string accessoriesStyle, string accessoriesColor)
        {
            // A size of -1 means no resizing and no size digit in the file name.
            return GetFittingImageFile(model, direction, outerStyle, outerColor, topStyle, topColor, bottomStyle, bottomColor, accessoriesStyle, accessoriesColor, -1);
        }
        /// <summary>
        /// 组合试衣间图片，并获取文件完整名称
        /// </summary>
        /// <returns></returns>
        public string GetFittingImageFile(string model, string direction, string outerStyle, string outerColor, string topStyle, string topColor, string bottomStyle, string bottomColor, string accessoriesStyle, string accessoriesColor, int photosize)
        {
            // The name encodes every input, so when a file with this name already exists, it is
            // reused and nothing is drawn.
            string fileName = GenResultFileName(model, direction, outerStyle, outerColor, topStyle, topColor, bottomStyle, bottomColor, accessoriesStyle, accessoriesColor, photosize);
        
            string filePath = GetPathInFolder(_fittingRoomPhotoPath, fileName);
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                // The background file is loaded on each call and becomes the canvas that all
                // layers are drawn on.
                Bitmap canvasbitmap = GenBackgroundBitmap();
                Bitmap modelbitmap;
                // Model "0" wearing an outer or top item uses a separate model image with suffix
                // "a". For example, model 0, direction 1 loads mt\model01a.png instead of
                // mt\model01.png.
                if (model == "0" && (!String.IsNullOrEmpty(outerStyle) || !String.IsNullOrEmpty(topStyle)))
                    modelbitmap = GenModelBitmap(model, direction, "a");
                else
                    modelbitmap = GenModelBitmap(model, direction);
                // A slot yields null when its style or color is empty or its old-format photo is
                // missing. Null layers are skipped below.
                Bitmap outerbitmap = GenClothBitmap(outerStyle, outerColor, model, direction);
                Bitmap topbitmap = GenClothBitmap(topStyle, topColor, model, direction);
                Bitmap bottonbitmap = GenClothBitmap(bottomStyle, bottomColor, model, direction);
                Bitmap accessoriesbitmap = GenClothBitmap(accessoriesStyle, accessoriesColor, model, direction);

                Graphics canvasg = Graphics.FromImage(canvasbitmap);
                canvasg.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                canvasg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                /*
                 * surface model
                 * bottome model
                 * top model
                 * outer model
                 */
                float w = 344f;
                float h = 560f;
                float startw = -30f;
                float starth = -7f;

                // This is the sharpening strength for KiSharpen: each channel moves 0.4 times its
                // difference from the mean of its eight neighbors.
                float matrixvalue = 0.4f;

                // The draw order sets the stacking: model first, then accessories, bottom, top and
                // finally outer, so later layers cover earlier ones.
                if (modelbitmap != null)
                    DrawBitmap(canvasg, modelbitmap, startw, starth, w, h);
                if (accessoriesbitmap != null)
                    DrawBitmap(canvasg, KiSharpen(accessoriesbitmap, matrixvalue), startw, starth, w, h);
                if (bottonbitmap != null)
                    DrawBitmap(canvasg, KiSharpen(bottonbitmap, matrixvalue), startw, starth, w, h);
                if (topbitmap != null)
                    DrawBitmap(canvasg, KiSharpen(topbitmap, matrixvalue), startw, starth, w, h);
                if (outerbitmap != null)
                    DrawBitmap(canvasg, KiSharpen(outerbitmap, matrixvalue), startw, starth, w, h);

                // The Graphics object is released before resizing, because new Bitmap(image, size)
                // makes a scaled copy of the finished canvas.
                canvasg.Dispose();
                if (photosize != -1)
                {
                    // Sizes 1 to 4 map to fixed pixel sizes. Any other value except -1 keeps the
                    // full size but is still appended to the file name by GenResultFileName.
                    switch (photosize)
                    {
                        case 1:
                            canvasbitmap = new Bitmap(canvasbitmap, new Size(60, 98));
                            break;
                        case 2:
                            canvasbitmap = new Bitmap(canvasbitmap, new Size(115, 144));
                            break;
                        case 3:
                            canvasbitmap = new Bitmap(canvasbitmap, new Size(150, 188));
                            break;
                        case 4:
                            canvasbitmap = new Bitmap(canvasbitmap, new Size(250, 313));
                            break;
                    }
                }
                // The canvas is saved as JPEG at quality 95 under the computed name, and that file
                // serves as the cache entry for later identical requests.
                ImageCodecInfo myImageCodecInfojpg = GetCodecInfo("image/jpeg");
                EncoderParameters myEncoderParametersjpg = new EncoderParameters();
                myEncoderParametersjpg.Param[0] = new EncoderParameter(Encoder.Quality, Convert.ToInt64(95));
                canvasbitmap.Save(filePath, myImageCodecInfojpg, myEncoderParametersjpg);
            }
            return fileName;
        }
        /// <summary>
        /// 组合试衣间新图，并获取文件完整名称
        /// </summary>
        /// <returns></returns>
        public string GetFittingImageFile(Guid customerGuid, Guid machineGuid, string model, string direction, int photoSize, bool simplyFittingRoom)
        {
            // The simply mode loads one fixed background. Otherwise the name is ModelBackGround
            // plus the model; for example, model 1 gives mt\ModelBackGround1.jpg.
            Bitmap canvasbitmap = GenBackgroundBitmap(simplyFittingRoom, model);
            bool bareTop = false;
            bool bareBottom = false;
            FittingRoomDS.FittingOnDataTable dt = FittingRoomManager.Instance.GetFittingOn(customerGuid, machineGuid, model, this.CurrentMarketID);

            // This selection covers every place and is only used to detect a model wearing
            // nothing.
            FittingRoomDS.FittingOnRow[] rows = (FittingRoomDS.FittingOnRow[])dt.Select("", "Place desc, CreateDate");
            string ImageType = ".jpg";
            string fileName;
            // The key is model and direction, followed by style and color of each worn item in
            // painting order: place 30, then places 10 and 20, then 40 and 50, each sorted by
            // place descending and then creation date. For example, model 1, direction 2, and one
            // item at place 10 with style S1, color C1 gives 12S1C1.
            string allitemstr = string.Format("{0}{1}", model, direction);
            FittingRoomDS.FittingOnRow[] rowNews = (FittingRoomDS.FittingOnRow[])dt.Select("Place in ('10','20')", "Place desc, CreateDate");
            FittingRoomDS.FittingOnRow[] rowAccess = (FittingRoomDS.FittingOnRow[])dt.Select("Place = '30'", "Place desc, CreateDate");
            FittingRoomDS.FittingOnRow[] rowNons = (FittingRoomDS.FittingOnRow[])dt.Select("Place in ('40','50')", "Place desc, CreateDate");
            foreach (FittingRoomDS.FittingOnRow rowNon in rowAccess)
            {
                allitemstr = allitemstr + rowNon.StyleID + rowNon.ColorID;
            }
            foreach (FittingRoomDS.FittingOnRow rowNew in rowNews)
            {
                allitemstr = allitemstr + rowNew.StyleID + rowNew.ColorID;
            }
            foreach (FittingRoomDS.FittingOnRow rowNon in rowNons)
            {
                allitemstr = allitemstr + rowNon.StyleID + rowNon.ColorID;
            }
            // The JPEG name adds an "S" prefix in simply mode and the size digit, giving
            // S12S1C13.jpg for size 3 in the example above. The model composite is always
            // allitemstr plus .png and is shared by both modes and all sizes.
            if (simplyFittingRoom)
                fileName = "S" + allitemstr;
            else
                fileName = allitemstr;
            if (photoSize != -1)
                fileName += photoSize.ToString();
            string resultPath = GetPathInFolder(_fittingRoomPhotoPath, fileName + ImageType);
            string modelPath = GetPathInFolder(_fittingRoomPhotoPath, allitemstr + ".png");
            FileInfo fileInfo = new FileInfo(resultPath);
            // A finished JPEG with this name is returned at once without any drawing.
            if (fileInfo.Exists)  return fileName + ImageType;
            // This blank 240x800 canvas stays in use when no matching model image exists.
            Bitmap resultbitmap = new Bitmap(240, 800);
            FileInfo modelModelInfo = new FileInfo(modelPath);
            if (!modelModelInfo.Exists)
            {
                //先花Model图
                if (rows.Length == 0) //只有模特
                {
                    bareTop = true;
                    bareBottom = true;
                }
                else
                {
                    // The flags choose the model variant: no item at place 10 or 20 sets bareTop,
                    // no item at place 30 sets bareBottom, and nothing worn sets both.
                    if (rowNews.Length == 0)
                        bareTop = true;//这个条件是没有裸点
                    if (rowAccess.Length == 0)
                        bareBottom = true;
                }
                Bitmap modelBitmap = GenNewModelBitmap(model, direction, bareTop, bareBottom);
                if (modelBitmap != null)
                    resultbitmap = modelBitmap;
                //画s类型
                foreach (FittingRoomDS.FittingOnRow rowNon in rowAccess)
                {
                    // PaintStyleColor draws onto the bitmap it is given and returns that same
                    // bitmap, so the layers pile up in the same order used for the cache key.
                    resultbitmap = PaintStyleColor(resultbitmap, rowNon.StyleID, rowNon.ColorID, model, direction);
                }
                foreach (FittingRoomDS.FittingOnRow rowNew in rowNews)
                {
                    resultbitmap = PaintStyleColor(resultbitmap, rowNew.StyleID, rowNew.ColorID, model, direction);
                }
                foreach (FittingRoomDS.FittingOnRow rowNon in rowNons)
                {
                    resultbitmap = PaintStyleColor(resultbitmap, rowNon.StyleID, rowNon.ColorID, model, direction);
                }
                //保存模特合成图
                ImageCodecInfo myImageCodecInfojpg = GetCodecInfo("image/png");
                EncoderParameters myEncoderParametersjpg = new EncoderParameters();
                myEncoderParametersjpg.Param[0] = new EncoderParameter(Encoder.Quality, Convert.ToInt64(95));
                resultbitmap.Save(modelPath, myImageCodecInfojpg, myEncoderParametersjpg);
            }
            else
            {
                // A composite left by an earlier call is loaded instead of being painted again.
                resultbitmap = (Bitmap)Bitmap.FromFile(modelPath);
            }

            //生成我自己的图
            if (simplyFittingRoom)
            {
                // Simply mode scales the composite to 120x400 and draws it at x 34 on the
                // background.
                Bitmap model1Bitmap = new Bitmap(120, 400);
                Graphics graphics = Graphics.FromImage(model1Bitmap);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Clearing with Color.Empty, whose channels are all zero, leaves transparent
                // pixels wherever the scaled composite draws nothing.
                graphics.Clear(Color.Empty);
                graphics.DrawImage(resultbitmap, new Rectangle(0, 0, model1Bitmap.Width, model1Bitmap.Height), new Rectangle(0, 0, resultbitmap.Width, resultbitmap.Height), GraphicsUnit.Pixel);
                graphics.Dispose();
                Graphics canvasBitmapgraphics = Graphics.FromImage(canvasbitmap);
                canvasBitmapgraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                canvasBitmapgraphics.DrawImage(model1Bitmap, 34, 0, model1Bitmap.Width, model1Bitmap.Height);
                canvasBitmapgraphics.Dispose();
                resultbitmap = canvasbitmap;               
            }
            else
            {
                // Full mode scales the composite to 193x644 and draws it at the background's
                // top-left corner.
                Bitmap model3Bitmap = new Bitmap(193, 644);
                Graphics model3graphics = Graphics.FromImage(model3Bitmap);
                model3graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                model3graphics.Clear(Color.Empty);
                model3graphics.DrawImage(resultbitmap, new Rectangle(0, 0, model3Bitmap.Width, model3Bitmap.Height), new Rectangle(0, 0, resultbitmap.Width, resultbitmap.Height), GraphicsUnit.Pixel);
                model3graphics.Dispose();
                Graphics canvasBitmapgraphics = Graphics.FromImage(canvasbitmap);
                canvasBitmapgraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                canvasBitmapgraphics.DrawImage(model3Bitmap, 0, 0, model3Bitmap.Width, model3Bitmap.Height);
                canvasBitmapgraphics.Dispose();
                resultbitmap = canvasbitmap;      
            }     
        
            // This uses the same size table as the other overload. Values outside 1 to 4 keep the
            // full size but still change the file name.
            if (photoSize != -1)
            {
                switch (photoSize)
                {
                    case 1:
                        resultbitmap = new Bitmap(resultbitmap, new Size(60, 98));
                        break;
                    case 2:
                        resultbitmap = new Bitmap(resultbitmap, new Size(115, 144));
                        break;
                    case 3:
                        resultbitmap = new Bitmap(resultbitmap, new Size(150, 188));
                        break;
                    case 4:
                        resultbitmap = new Bitmap(resultbitmap, new Size(250, 313));
                        break;
                }
            }
            ImageCodecInfo myImageCodecInfojpg1 = GetCodecInfo("image/jpeg");
            EncoderParameters myEncoderParametersjpg1= new EncoderParameters();
            myEncoderParametersjpg1.Param[0] = new EncoderParameter(Encoder.Quality, Convert.ToInt64(95));
            // The JPEG is written to resultPath, and the returned name is relative to the
            // fitting-room photo folder.
            resultbitmap.Save(resultPath, myImageCodecInfojpg1, myEncoderParametersjpg1);
            return fileName + ImageType;
        }
        /// <summary>
        /// 组合试衣间新图时使用的绘图
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <param name="model"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private Bitmap PaintStyleColor(Bitmap canvas, string styleID, string colorID, string model, string direction)
        {
            // Loads the new-format cloth image and stretches it over the whole canvas. When the
            // photo is missing, the canvas is returned unchanged.
            Graphics graphicsCanvas = Graphics.FromImage(canvas);
            Bitmap  bitmapStyleColor = GenClothBitmap(styleID, colorID, model, direction, true);
            if (bitmapStyleColor == null)
            {
                return canvas;
            }
            float a, b;
            a = 0;
            b = 0;
            ColorMap[] remap = new ColorMap[1];
            remap[0] = new ColorMap();
            // The color of the bottom-left pixel is treated as background and mapped to
            // transparent, so every pixel of that exact color in the cloth image disappears.
            remap[0].OldColor = bitmapStyleColor.GetPixel(0, bitmapStyleColor.Height - 1);
            remap[0].NewColor = Color.Transparent;
            ImageAttributes imgattri = new ImageAttributes();
            imgattri.SetRemapTable(remap);
            //draw
            Rectangle rec = new Rectangle((int)a, (int)b, canvas.Width, canvas.Height);
            graphicsCanvas.DrawImage
            (bitmapStyleColor, rec, 0, 0, bitmapStyleColor.Width, bitmapStyleColor.Height, GraphicsUnit.Pixel, imgattri);
            graphicsCanvas.Dispose();
            return canvas;
        }
        /// <summary>
        /// 生成试衣间图片名称
        /// </summary>
        /// <param name="model"></param>
        /// <param name="direction"></param>
        /// <param name="style1"></param>
        /// <param name="color1"></param>
        /// <param name="style2"></param>
        /// <param name="color2"></param>
        /// <param name="style3"></param>
        /// <param name="color3"></param>
        /// <param name="style4"></param>
        /// <param name="color4"></param>
        /// <returns></returns>
        private string GenResultFileName(string model, string direction, string style1, string color1, string style2, string color2, string style3, string color3, string style4, string color4)
        {
            return GenResultFileName(model, direction, style1, color1, style2, color2, style3, color3, style4, color4, -1);
        }
        /// <summary>
        /// 生成试衣间图片名称，根据图片大尺寸
        /// </summary>
        /// <param name="model"></param>
        /// <param name="direction"></param>
        /// <param name="style1"></param>
        /// <param name="color1"></param>
        /// <param name="style2"></param>
        /// <param name="color2"></param>
        /// <param name="style3"></param>
        /// <param name="color3"></param>
        /// <param name="style4"></param>
        /// <param name="color4"></param>
        /// <param name="photosize"></param>
        /// <returns></returns>
        private string GenResultFileName(string model, string direction, string style1, string color1, string style2, string color2, string style3, string color3, string style4, string color4, int photosize)
        {
            // A null model or direction returns null instead of a name.
            if (model == null)
                return null;
            if (direction == null)
                return null;
            // Each of the four slots adds its style and color, or "$" when either is empty, so
            // slot positions stay distinct. For example, model 1, direction 1, and only slot 1 set
            // to S1/C1 gives 11S1C1$$$.jpg, or 11S1C1$$$2.jpg with photosize 2.
            string result = string.Format("{0}{1}", model, direction);
            if (String.IsNullOrEmpty(style1) || String.IsNullOrEmpty(color1))
                result += "$";
            else
                result = result + style1 + color1;
            if (String.IsNullOrEmpty(style2) || String.IsNullOrEmpty(color2))
                result += "$";
            else
                result = result + style2 + color2;
            if (String.IsNullOrEmpty(style3) || String.IsNullOrEmpty(color3))
                result += "$";
            else
                result = result + style3 + color3;
            if (String.IsNullOrEmpty(style4) || String.IsNullOrEmpty(color4))
                result += "$";
            else
                result = result + style4 + color4;
            if (photosize != -1)
                result += photosize.ToString();
            result += ".jpg";
            return result;
        }

        private string GenResultFileName(Guid customerGuid, Guid machineGuid, string model, string direction, int photoSize)
        {
            if (model == null)
                return null;
            if (direction == null)
                return null;
            string result = string.Format("{0}{1}", model, direction);
            FittingRoomDS.FittingOnDataTable dt = FittingRoomManager.Instance.GetFittingOn(customerGuid, machineGuid, model, this.CurrentMarketID);

            FittingRoomDS.FittingOnRow[] rows = (FittingRoomDS.FittingOnRow[])dt.Select("", "CreateDate");
            foreach (FittingRoomDS.FittingOnRow row in rows)
            {
                result = result + row.StyleID + row.ColorID;
            }
            if (photoSize != -1)
                result += photoSize.ToString();
            result += ".jpg";
            return result;
        }

        private string GenResultFileName(Guid customerGuid, Guid machineGuid, string model, string direction)
        {
            return GenResultFileName(customerGuid, machineGuid, model, direction, -1);
        }
        /// <summary>
        /// 获取背景图片对象
        /// </summary>
        /// <returns></returns>
        private Bitmap GenBackgroundBitmap()
        {
            return (Bitmap)Bitmap.FromFile(GetPathInFolder(_fittingRoomPhotoPath, "mt\\modelbackground.png"));
        }
        /// <summary>
        /// 获取背景图片对象
        /// </summary>
        /// <returns></returns>
        private Bitmap GenBackgroundBitmap(bool newFittingRoom, string model)
        {
            if (newFittingRoom)
            {
                // Simply mode always loads one fixed background name, whatever the model is.
                return (Bitmap)Bitmap.FromFile(GetPathInFolder(_fittingRoomPhotoPath, "mt\\SimplyFittongRoomBG.jpg"));
            }
            else
            {
                string fileName= "ModelBackGround"+model+".jpg";
                return (Bitmap)Bitmap.FromFile(GetPathInFolder(_fittingRoomPhotoPath, "mt\\" + fileName));
            }
        }
        /// <summary>
        /// 获取模特图片对象根据模特的裸点
        /// </summary>
        /// <returns></returns>
        private Bitmap GenNewModelBitmap(string model, string dir, bool baretop, bool barebtm)
        {
            if (model == null)
                return null;
            // The name is model{model}_{dir} plus a letter: "A" when both flags are set, "T"
            // whenever bareBottom is false, and "B" when only bareTop is false. For example, model
            // 1, dir 2, with only the top bare gives mt\model1_2T.png.
            string fullPath = _fittingRoomPhotoPath + "mt\\" + string.Format("model{0}_{1}", model, dir);
            if (baretop && barebtm)
                fullPath += "A";
            else if (!barebtm)
                fullPath += "T";
            else if (!baretop)
                fullPath += "B";
            fullPath += ".png";
            // The folder prefix added above is cut off again, so only the relative part is passed
            // through GetPathInFolder.
            fullPath = GetPathInFolder(_fittingRoomPhotoPath, fullPath.Substring(_fittingRoomPhotoPath.Length));
            FileInfo fileinfo = new FileInfo(fullPath);
            // A missing file returns null, and the caller then keeps its blank canvas.
            if (fileinfo.Exists)
                return (Bitmap)Bitmap.FromFile(fullPath);
            return null;
        }
        /// <summary>
        /// 获取模特图片对象
        /// </summary>
        /// <returns></returns>
        private Bitmap GenModelBitmap(string model, string direction)
        {
            if (model == null || direction == null)
                return null;
            // Builds model{model}{direction}.png; for example, model 1, direction 2 gives
            // mt\model12.png. Unlike GenNewModelBitmap, no existence check is made before loading.
            return (Bitmap)Bitmap.FromFile(GetPathInFolder(_fittingRoomPhotoPath, "mt\\" + string.Format("model{0}{1}.png", model, direction)));
        }
        /// <summary>
        /// 获取模特图片对象
        /// </summary>
        /// <returns></returns>
        private Bitmap GenModelBitmap(string model, string direction, string type)
        {
            if (model == null || direction == null)
                return null;
            return (Bitmap)Bitmap.FromFile(GetPathInFolder(_fittingRoomPhotoPath, "mt\\" + string.Format("model{0}{1}{2}.png", model, direction, type)));
        }
        private Bitmap GenClothBitmap(string style, string color, string model, string dir)
        {
            return GenClothBitmap(style, color, model, dir, false);
        }
        /// <summary>
        /// 获取衣服图片对象
        /// </summary>
        /// <returns></returns>
        private Bitmap GenClothBitmap(string style, string color, string model, string dir, bool newfittingroom)
        {
            // Any empty argument returns null, so callers can pass empty slots straight through.
            if (String.IsNullOrEmpty(style) || String.IsNullOrEmpty(color) || String.IsNullOrEmpty(model) || String.IsNullOrEmpty(dir))
                return null;
            else
                if (newfittingroom)
                {
                    if (CheckExistsNewModelPhoto(style, color, model, dir))
                        return (Bitmap)Bitmap.FromFile(GetPathInFolder(_productPhotoPath, style + "\\" + string.Format("{0}_5_{1}_{2}_0240_0800.png",color, model, dir)));
                    else
                        return null;
                  
                }
                else
                {
                    // The old-format name is checked with File.Exists before the file is loaded.
                    string clothPath = GetPathInFolder(_productPhotoPath, style + "\\" + string.Format("{0}{1}{2}{3}.png", "afit", color, model, dir));
                    if (File.Exists(clothPath))
                        return (Bitmap)Bitmap.FromFile(clothPath);
                    else
                        return null;
                }
        }
        /// <summary>
        /// 获取试衣间中已经生成的缓冲图片
        /// </summary>
        /// <returns></returns>
        private Bitmap GetFittingRoomCacheFile(string fileName)
        {
            return (Bitmap)Bitmap.FromFile(_fittingRoomPhotoPath + "\\" + string.Format("{0}.png", fileName));
        }
        /// <summary>
        /// 将图片绘制到GIF图片之上(分层)
        /// </summary>
        /// <param name="g">父画布对象</param>
        /// <param name="img">要绘制的图片(注:为被皮肤可换色的图片)</param>
        /// <param name="x">绘制X坐标(行)</param>
        /// <param name="y">绘制Y坐标(列)</param>
        /// <param name="w">图片的宽度</param>
        /// <param name="h">图片的高度</param>
        private void DrawBitmap(Graphics g, Bitmap img, float x, float y, float w, float h)
        {
            //获取皮肤对象
            ColorMap[] remap = new ColorMap[1];
            remap[0] = new ColorMap();
            // The bottom-left pixel color becomes transparent. Since KiSharpen output has no alpha
            // channel, this remap is what hides the cloth image's background.
            remap[0].OldColor = img.GetPixel(0, img.Height - 1);            
            remap[0].NewColor = Color.Transparent;
            ImageAttributes imgattri = new ImageAttributes();
            imgattri.SetRemapTable(remap);
            //绘制图边
            Rectangle rec = new Rectangle((int)x, (int)y, (int)w, (int)h);
            g.DrawImage
                        (img, rec, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgattri); 
        }
         /// <summary>
        /// 获取历史fittings 
        /// </summary>
        /// <param name="customerGuid"></param>
        /// <param name="machineGuid"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<string> GetHistoryfittingHistory(Guid customerGuid, Guid machineGuid)
        {
            //排序
            System.Collections.Generic.List<string> historylist = new System.Collections.Generic.List<string>();
            // History rows for the given customer and machine are turned, newest first, into the
            // direction-"1" names that GetFittingImageFile writes. The IDs are not trimmed, and no
            // check is made that each file exists.
            FittingRoomDS.FittingHistoryDataTable fittingHistoryTable = FittingRoomManager.Instance.GetDTFittingHistory(customerGuid, machineGuid);
            fittingHistoryTable.DefaultView.Sort = "CreateDate desc";
            for (int temp = 0; temp < fittingHistoryTable.DefaultView.Count; temp++)
            {
                FittingRoomDS.FittingHistoryRow row = (FittingRoomDS.FittingHistoryRow)fittingHistoryTable.DefaultView[temp].Row;
                historylist.Add(GenResultFileName(row.Model, "1", row.OuterStyleID, row.OuterColorID, row.TopStyleID, row.TopColorID, row.BottomStyleID, row.BottomColorID, row.AccessoriesStyleID, row.AccessoriesColorID));
            }
            return historylist;
        }
        public void TakePhoto(string model, string direction, string outerStyle, string outerColor, string topStyle, string topColor, string bottomStyle, string bottomColor, string accessoriesStyle, string accessoriesColor)
        {
            // The saved history row is what GetTakenPhotos and GetHistoryfittingHistory later turn
            // back into file names.
            FittingRoomManager.Instance.SaveFittingHistory(CustomerGuid, this._machineGuid, model, direction, outerStyle, outerColor, topStyle, topColor, bottomStyle, bottomColor, accessoriesStyle, accessoriesColor);
        }
       /// <summary>
        /// 获取试衣时拍摄的照片的文件列表
        /// </summary>
        /// <param name="currentModel"></param>
        /// <returns></returns>
        public SortedList<int, string> GetTakenPhotos(string currentModel)
        {
            SortedList<int, string> result = new SortedList<int, string>();
            int count = 0;
            FittingRoomDS.FittingHistoryDataTable fittingHistoryTable = FittingRoomManager.Instance.GetDTFittingHistory(CustomerGuid, this._machineGuid);
            fittingHistoryTable.DefaultView.Sort = "CreateDate desc";
            for (int temp = 0; temp < fittingHistoryTable.DefaultView.Count; temp++)
            {
                FittingRoomDS.FittingHistoryRow row = (FittingRoomDS.FittingHistoryRow)fittingHistoryTable.DefaultView[temp].Row;
                if (currentModel == row.Model)
                {
                    // The IDs are trimmed before the direction-"1" name is built. Names already in
                    // the list are skipped, and only files that exist are added, with keys 0, 1, 2
                    // and onward in newest-first order.
                    string tempcacheFileName = GenResultFileName(row.Model,"1",row.OuterStyleID.Trim(),row.OuterColorID.Trim(),row.TopStyleID.Trim(),row.TopColorID.Trim(),row.BottomStyleID.Trim(),row.BottomColorID.Trim(),row.AccessoriesStyleID.Trim(),row.AccessoriesColorID.Trim());
                    if (!result.ContainsValue(tempcacheFileName))
                    {
                        FileInfo fileInfo = new FileInfo(GetPathInFolder(_fittingRoomPhotoPath, tempcacheFileName));
                        if (fileInfo.Exists)
                        {
                            result.Add(count, tempcacheFileName);
                            count++;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 输入款式与颜色获取商品名称
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <returns></returns>
        public string GetProductName(string styleID, string colorID)
        {
            // The result is the style name followed by the color name in parentheses. A typed
            // FindBy returns null for a missing row, so an unknown style or color throws on the
            // Name access.
            ProductDS ds = ProductManager.Instance.GetDSByStyleInEshop(styleID, CurrentMarketID, CurrentLanguage, CustomerLevelID);
            ProductDS.StyleInEshopRow styleInEshopRow = ds.StyleInEshop.FindByStyleID(styleID);
            ProductDS.ColorsInEshopRow colorInEshopRow = ds.ColorsInEshop.FindByMarketIDStyleIDColorID(CurrentMarketID, styleID, colorID);
            return styleInEshopRow.Name + "(" + colorInEshopRow.Name + ")";
        }
        /// <summary>
        /// 对图片进行锐化处理并返回锐化后的图片
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private unsafe Bitmap KiSharpen(Bitmap b, float val)
        {
            // A null input returns null, so callers can pass a missing layer straight through.
            if (b == null)
            {
                return null;
            }

            int w = b.Width;
            int h = b.Height;

            try
            {
                // CREATE THE NEW BITMAP
                Bitmap bb = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                // GDI+ STILL LIES TO US - THE FORMAT IS BGR, NOT RGB!
                System.Drawing.Imaging.BitmapData bbb = b.LockBits(new Rectangle(0, 0, w, h),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                System.Drawing.Imaging.BitmapData bbd = bb.LockBits(new Rectangle(0, 0, w, h),
                        System.Drawing.Imaging.ImageLockMode.WriteOnly,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);


                // The source is locked as 24-bit, so both buffers hold 3 bytes per pixel in blue,
                // green, red order.
                byte* bbSrc = (byte*)bbb.Scan0.ToPointer();
                byte* bbDest = (byte*)bbd.Scan0.ToPointer();

                // The stride is the byte length of one row including padding, so adding or
                // subtracting it moves exactly one pixel row down or up.
                int stride = bbb.Stride;

                for (int y = 0; y < h; ++y)
                {
                    for (int x = 0; x < w; ++x)
                    {

                        // Edge pixels lack a full set of neighbors, so they are copied unchanged.
                        if (x == 0 || x == w - 1 || y == 0 || y == h - 1)
                        {

                            bbDest[0] = bbSrc[0]; // BLUE
                            bbDest[1] = bbSrc[1]; // GREEN
                            bbDest[2] = bbSrc[2]; // RED
                        }
                        else
                        {
                            // The eight neighbors are read at offsets of plus or minus one row
                            // (stride) and plus or minus one pixel (3 bytes). Byte 2 is red, byte
                            // 1 is green and byte 0 is blue.
                            byte* p = bbSrc - stride - 3;
                            int xc00 = p[2];
                            int xc01 = p[1];
                            int xc02 = p[0];

                            p = bbSrc - stride;
                            int xc10 = p[2];
                            int xc11 = p[1];
                            int xc12 = p[0];

                            p = bbSrc - stride + 3;
                            int xc20 = p[2];
                            int xc21 = p[1];
                            int xc22 = p[0];

                            p = bbSrc - 3;
                            int xc01_ = p[2];
                            int xc11_ = p[1];
                            int xc12_ = p[0];

                            p = bbSrc + 3;
                            int xc21_ = p[2];
                            int xc22_ = p[1];
                            int xc02_ = p[0];

                            p = bbSrc + stride - 3;
                            int xc10_ = p[2];
                            int xc20_ = p[1];
                            int xc00_ = p[0];

                            p = bbSrc + stride;
                            int xc12__ = p[2];
                            int xc21__ = p[1];
                            int xc01__ = p[0];

                            p = bbSrc + stride + 3;
                            int xc11__ = p[2];
                            int xc22__ = p[1];
                            int xc00__ = p[0];

                            p = bbSrc;
                            int xc = p[2];
                            int xc_ = p[1];
                            int xc__ = p[0];

                            // Each channel becomes center plus val times (center minus the mean of
                            // its eight neighbors). For example, a red of 100 with a neighbor mean
                            // of 80 and val 0.4 gives 100 + 0.4 × 20 = 108.
                            float rr = (float)xc -
                               ((xc00 + xc10 + xc20 + xc01_ + xc21_ + xc10_ + xc12__ + xc11__) / 8f);
                            float gg = (float)xc_ -
                               ((xc01 + xc11 + xc21 + xc11_ + xc22_ + xc20_ + xc21__ + xc22__) / 8f);
                            float bb_ = (float)xc__ -
                               ((xc02 + xc12 + xc22 + xc12_ + xc02_ + xc00_ + xc01__ + xc00__) / 8f);
                            rr = (xc + rr * val);
                            gg = (xc_ + gg * val);
                            bb_ = (xc__ + bb_ * val);

                            // Results are clamped to 0 to 255 before the cast to byte, so strong
                            // edges saturate instead of wrapping around.
                            if (rr > 0)
                            {
                                rr = (float)Math.Min(255, rr);
                            }
                            else
                            {
                                rr = (float)Math.Max(0, rr);
                            }

                            if (gg > 0)
                            {
                                gg = (float)Math.Min(255, gg);
                            }
                            else
                            {
                                gg = (float)Math.Max(0, gg);
                            }

                            if (bb_ > 0)
                            {
                                bb_ = (float)Math.Min(255, bb_);
                            }
                            else
                            {
                                bb_ = (float)Math.Max(0, bb_);
                            }

                            bbDest[0] = (byte)bb_;
                            bbDest[1] = (byte)gg;
                            bbDest[2] = (byte)rr;
                        }
                        // INCREMENT POINTERS
                        bbSrc += 3;
                        bbDest += 3;
                    }

                    // Skips the row padding. For example, width 343 uses 1029 bytes, and with a
                    // 1032-byte stride the pointers advance 3 more bytes.
                    bbSrc += bbb.Stride - (w * 3);
                    bbDest += bbb.Stride - (w * 3);

                }

                // Both bitmaps are unlocked before the sharpened copy is returned.
                b.UnlockBits(bbb);
                bb.UnlockBits(bbd);

                return bb;
            }
            catch
            {
                // Any exception during locking or processing returns null instead of a bitmap.
                return null;
            }
        }
        private static Bitmap _backgroundImage = null;
        private string _fittingRoomPhotoPath = "";
        private string _productPhotoPath = "";
        private bool _bInit = false;
        private Guid _machineGuid;
        private ImageCodecInfo GetCodecInfo(String mimeType)
        {
            // Returns the first installed encoder whose MIME type matches exactly, or null when
            // none does.
            ImageCodecInfo myImageCodecInfo = null;

            ImageCodecInfo[] myImageCodecInfo_i = ImageCodecInfo.GetImageEncoders();

            for (int i = 0; i <= myImageCodecInfo_i.Length - 1; i++)
            {
                if (myImageCodecInfo_i[i].MimeType == mimeType)
                {
                    myImageCodecInfo = myImageCodecInfo_i[i];
                    break;
                }
            }
            return myImageCodecInfo;
        }
        private static string GetPathInFolder(string folder, string relativePath)
        {
            // Backslashes in the relative part are turned into the platform separator, so the
            // backslash-built names used throughout this class also work on other systems.
            relativePath = relativePath.Replace('\\', Path.DirectorySeparatorChar);     // 路径中的 \ 为本机的分隔符
            // An empty folder resolves to the current directory, which then acts as the root.
            string root = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." + Path.DirectorySeparatorChar : folder);
            string fullPath = Path.GetFullPath(folder + relativePath);
            // A relative part that resolves outside the folder, such as one containing "..\",
            // throws ArgumentException.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file name is not valid.");
            }
            // The concatenated, unnormalized string is returned rather than the resolved full
            // path.
            return folder + relativePath;
        }
        private static readonly object padlock = new object();
        #endregion
    }
}
