/*
 * Builds and stores layouts for printable stickers for an order's parts and offcuts, and defines
 * the drawable elements those layouts hold. EMF_Generator creates a part template or an offcut
 * template on first request and caches it. It then hands the order and part or size to the
 * template's own label methods. Each element keeps its position and size as strings in template
 * units and reaches back through its template field to convert them to pixels. That back-link is
 * skipped by XML serialization, so every builder and the loader must set it on each element before
 * any element is drawn. Elements draw themselves onto a GDI+ Graphics by moving the origin to
 * their own corner and rotating about it.
 */
using UnityEngine;
using System.Collections.Generic;
using Dallefen.Database;
using System.IO;

public class EMF_Generator
{
    /// <summary>
    /// Both templates start null and are built by the first call that needs them, then reused for
    /// every later label from this generator.
    /// </summary>
    private LabelTemplate Template;
    private LabelTemplate SnipTemplate;
	private Order o;

    /// <summary>
    /// Only the order is kept; the template path argument is not read, and both templates come from
    /// the builders in this class.
    /// </summary>
    public EMF_Generator(string Path_to_Template, Order order)
    {
		o = order;
    }
    // Формирование Этикетки
    public System.Drawing.Bitmap Get_Label_for_Part(int PartID)
    {
		// Lazy creation means the element list and its pens are built once per generator, not once
		// per part.
		if (Template == null) {
			Template = CALDENEX_Part_Label_Template ();
		}
        
        // Rendering, including how PartID picks data from the order, happens inside
        // LabelTemplate.GetLabel.
        return Template.GetLabel(o, PartID);
    }

    public System.Drawing.Bitmap Get_Label_for_Snip(string SnipLength, string SnipWidth)
    {
        if (SnipTemplate == null)
        {
            SnipTemplate = CALDENEX_Snip_Label_Template();
        }
        // The two sizes are passed on as text to the template, which formats them into the offcut
        // label.
        return SnipTemplate.GetLabelBitmap_for_Snip(o, SnipLength, SnipWidth);
    }

    // Создали
    private System.Drawing.Bitmap GetDefaultLabel(string Length, string Height, Dimensions_Units Units, int DPI)
    {
        //Template
        Debug.Log("Get Label");
        LabelTemplate template = new LabelTemplate();
		template.Length = Length;
		template.Height = Height;
		template.DPI = DPI;
		template.Units = Units;

        //Ограничительная рамка
        float Border_Width = 1f;
        // The same Pen object is handed to every outlined Label_Rect below, so changing PenWidth
        // or PenColor on one of them changes all of them.
        System.Drawing.Pen border_Pen = new System.Drawing.Pen(System.Drawing.Color.Black, Border_Width);


        //Элементы
        List<LabelElement> elements = new List<LabelElement>();
        
		Debug.Log("Get Label2");
        //Стандартные
        elements.Add(new Label_Edging("36", "4.5", "28", "3", System.Drawing.Color.Black, PartSide4.L1, 0));
		elements.Add(new Label_Edging("36", "42.5", "28", "3", System.Drawing.Color.Black, PartSide4.L2,0));
		elements.Add(new Label_Edging("7.5", "11", "28", "3", System.Drawing.Color.Black, PartSide4.W1,90));
		elements.Add(new Label_Edging("95.5", "11", "28", "3", System.Drawing.Color.Black, PartSide4.W2,90));
		// Слоты
		elements.Add(new Label_Slots("0", "2", "100", "2", System.Drawing.Color.Black, PartSide4.L2,0));
		elements.Add(new Label_Slots("0", "46", "100", "2", System.Drawing.Color.Black, PartSide4.L1, 0));
		elements.Add(new Label_Slots("4", "0", "50", "2", System.Drawing.Color.Black, PartSide4.W2,90));
		elements.Add(new Label_Slots("98", "0", "50", "2", System.Drawing.Color.Black, PartSide4.W1, 90));
		//Лого
		elements.Add(new Label_Image("10","0", "10", "10",0, Application.streamingAssetsPath,"caldenex.jpg", true));
		//Иконка Garneno
        elements.Add(new Label_Image("81.5", "1.5", "7", "7", 0, Application.streamingAssetsPath, "GarneNo_Icon_black.jpg", true)); 

        //Заказчик
        elements.Add(new Label_Rect("10", "10", "45", "8", border_Pen));
		elements.Add(new Label_Text("10", "10", "45", "8", LabelTextElementType.Order_Customer, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Left, LabelText_Alignment_Vertical.Center, 0));
		//Материал
		elements.Add(new Label_Rect("55", "10", "35", "4", border_Pen));
		elements.Add(new Label_Text("55", "10", "35", "4", LabelTextElementType.Order_Material, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));
		//Заказ
		elements.Add(new Label_Rect("55", "14", "35", "4", border_Pen));
		elements.Add(new Label_Text("55", "14", "35", "4", LabelTextElementType.Order_Order, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));

		//ID детали
		elements.Add(new Label_Rect("10", "18", "7", "4", System.Drawing.Color.Black));
		elements.Add(new Label_Text("10", "18", "7", "4", LabelTextElementType.Part_ID, "Arial", 30, System.Drawing.Color.White, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));
		//Кол-во деталей
		elements.Add(new Label_Rect("63", "18", "7", "4", System.Drawing.Color.Black));
		elements.Add(new Label_Text("63", "18", "7", "4", LabelTextElementType.Part_Qty, "Arial", 30, System.Drawing.Color.White, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));

		//Размер Детали
		elements.Add(new Label_Rect("10", "18", "60", "14", border_Pen));
		elements.Add(new Label_Text("10", "21", "60", "13", LabelTextElementType.Part_Size, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));
		//Размер детали с обработкой
		elements.Add(new Label_Rect("70", "18", "20", "7", border_Pen));
		elements.Add(new Label_Text("70", "18", "20", "7", LabelTextElementType.Part_Size_with_processing, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));
		elements.Add(new Label_Rect("70", "25", "20", "7", border_Pen));
		//Обработка детали
		elements.Add(new Label_Rect("10", "32", "80", "8", border_Pen));
		elements.Add(new Label_Text("10", "32", "80", "8", LabelTextElementType.Part_Description, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));

        Debug.Log("Get Label3");
        // The layout is written to this fixed file and then read back. The loaded result is
        // discarded, and the method returns null whatever happens.
        string path = Path.Combine("D:\\Temp", "tempo.xml"); 

		template.Elements = elements;
        SaveTemplate(template, path);

        Debug.Log("Get Label4");
		LoadTemplate (path);

        Debug.Log("Get Label5 ");
        Debug.Log("Get Label6");
        
        Debug.Log("Get Label7");
        return null;
    }

    // Создали
    private LabelTemplate CALDENEX_Part_Label_Template()
    {
        //Template
        LabelTemplate template = new LabelTemplate();
		// Sizes are in millimetres at 300 DPI, so every element coordinate below is read as
		// millimetres from the top-left corner.
		template.Length = "100";
		template.Height = "50";
		template.DPI = 300;
		template.Units = Dimensions_Units.MM;

        //Ограничительная рамка
        float Border_Width = 1f;
        System.Drawing.Pen border_Pen = new System.Drawing.Pen(System.Drawing.Color.Black, Border_Width);


        //Элементы
        List<LabelElement> elements = new List<LabelElement>();

        Debug.Log("Get Label2");
        //Стандартные
        elements.Add(new Label_Edging("36", "4.5", "28", "3", System.Drawing.Color.Black, PartSide4.L1, 0));
        elements.Add(new Label_Edging("36", "42.5", "28", "3", System.Drawing.Color.Black, PartSide4.L2, 0));
        // With 90 degrees of clockwise rotation, the bar's length runs down from (7.5, 11) to y
        // 39. Its 3-unit height extends toward smaller x, covering x 4.5 to 7.5.
        elements.Add(new Label_Edging("7.5", "11", "28", "3", System.Drawing.Color.Black, PartSide4.W1, 90));
        elements.Add(new Label_Edging("95.5", "11", "28", "3", System.Drawing.Color.Black, PartSide4.W2, 90));
        // Слоты
        elements.Add(new Label_Slots("0", "2", "100", "2", System.Drawing.Color.Black, PartSide4.L2, 0));
        // Slots are 2 units tall and draw dashed lines on both long edges. This one, at y 46, puts
        // lines at y 46 and y 48. The L2 slot sits at the top and L1 at the bottom, the reverse of
        // the edging bars.
        elements.Add(new Label_Slots("0", "46", "100", "2", System.Drawing.Color.Black, PartSide4.L1, 0));
        elements.Add(new Label_Slots("4", "0", "50", "2", System.Drawing.Color.Black, PartSide4.W2, 90));
        elements.Add(new Label_Slots("98", "0", "50", "2", System.Drawing.Color.Black, PartSide4.W1, 90));
        //Лого
        elements.Add(new Label_Image("10", "0", "10", "10", 0, Application.streamingAssetsPath, "caldenex.jpg", true));
        //Иконка Garneno
        elements.Add(new Label_Image("81.5", "1.5", "7", "7", 0, Application.streamingAssetsPath, "GarneNo_Icon_black.jpg", true));

        //Заказчик
        elements.Add(new Label_Rect("10", "10", "45", "8", border_Pen));
        elements.Add(new Label_Text("10", "10", "45", "8", LabelTextElementType.Order_Customer, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Left, LabelText_Alignment_Vertical.Center, 0));
        //Материал
        elements.Add(new Label_Rect("55", "10", "35", "4", border_Pen));
        elements.Add(new Label_Text("55", "10", "35", "4", LabelTextElementType.Order_Material, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));
        //Заказ
        elements.Add(new Label_Rect("55", "14", "35", "4", border_Pen));
        elements.Add(new Label_Text("55", "14", "35", "4", LabelTextElementType.Order_Order, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));

        //ID детали
        elements.Add(new Label_Rect("10", "18", "7", "4", System.Drawing.Color.Black));
        elements.Add(new Label_Text("10", "18", "7", "4", LabelTextElementType.Part_ID, "Arial", 30, System.Drawing.Color.White, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));
        //Кол-во деталей
        elements.Add(new Label_Rect("63", "18", "7", "4", System.Drawing.Color.Black));
        elements.Add(new Label_Text("63", "18", "7", "4", LabelTextElementType.Part_Qty, "Arial", 30, System.Drawing.Color.White, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));

        //Размер Детали
        elements.Add(new Label_Rect("10", "18", "60", "14", border_Pen));
        // The text box starts 3 units below its outline and is 1 unit shorter, so it ends at y 34
        // while the outline ends at 32. Text aligned to the bottom therefore sits lower than the
        // frame.
        elements.Add(new Label_Text("10", "21", "60", "13", LabelTextElementType.Part_Size, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));
        //Размер детали с обработкой
        elements.Add(new Label_Rect("70", "18", "20", "7", border_Pen));
        elements.Add(new Label_Text("70", "18", "20", "7", LabelTextElementType.Part_Size_with_processing, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));
        // This second outlined cell below the processed-size cell has no text element attached.
        elements.Add(new Label_Rect("70", "25", "20", "7", border_Pen));
        //Обработка детали
        elements.Add(new Label_Rect("10", "32", "80", "8", border_Pen));
        elements.Add(new Label_Text("10", "32", "80", "8", LabelTextElementType.Part_Description, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Bottom, 0));
        template.Elements = elements;

        // Pos and Size dereference this back-link. Without it, drawing any element would throw a
        // null reference.
        for(int i = 0; i < template.Elements.Count; i++)
        {
            template.Elements[i].template = template;
		}

        return template;
    }

    // Создали
    private LabelTemplate CALDENEX_Snip_Label_Template()
    {
        //Template
        Debug.Log("Get Label Snips");
        LabelTemplate template = new LabelTemplate();
        template.Length = "100";
        template.Height = "50";
        template.DPI = 300;
        template.Units = Dimensions_Units.MM;

        //Ограничительная рамка
        float Border_Width = 1f;
        System.Drawing.Pen border_Pen = new System.Drawing.Pen(System.Drawing.Color.Black, Border_Width);


        //Элементы
        List<LabelElement> elements = new List<LabelElement>();


        //Лого
        elements.Add(new Label_Image("2", "2", "10", "10", 0, Application.streamingAssetsPath, "caldenex.jpg", true));

        //Заказчик
        elements.Add(new Label_Rect("5", "17", "40", "16", border_Pen));
        // The customer cell is twice the height of the material and order cells beside it, which
        // stack at y 17 and y 25.
        elements.Add(new Label_Text("5", "17", "40", "16", LabelTextElementType.Order_Customer, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Left, LabelText_Alignment_Vertical.Center, 0));
        //Материал
        elements.Add(new Label_Rect("45", "17", "25", "8", border_Pen));
        elements.Add(new Label_Text("45", "17", "25", "8", LabelTextElementType.Order_Material, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));
        //Заказ
        elements.Add(new Label_Rect("45", "25", "25", "8", border_Pen));
        elements.Add(new Label_Text("45", "25", "25", "8", LabelTextElementType.Order_Order, "Arial", 30, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));

        //Размер Остатка
        elements.Add(new Label_Rect("70", "17", "25", "16", System.Drawing.Color.Black));
        elements.Add(new Label_Text("70", "17", "25", "16", LabelTextElementType.Snip_Size, "Arial", 30, System.Drawing.Color.White, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0));

        //Остаток Надпись
        Label_Text OstatokText;
        // Although 100 is passed as the font size, BestSize makes Draw restart at 150 and shrink
        // until the caption fits its 80 by 16 box.
        OstatokText = new Label_Text("10", "1", "80", "16", LabelTextElementType.Users_Text, "Arial", 100, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0);
        OstatokText.Text = "ОСТАТОК";
        elements.Add(OstatokText);

        // The same caption is repeated in a second box at y 33, so it appears above and below the
        // data row.
        OstatokText = new Label_Text("10", "33", "80", "16", LabelTextElementType.Users_Text, "Arial", 100, System.Drawing.Color.Black, true, LabelText_Alignment_Horizon.Center, LabelText_Alignment_Vertical.Center, 0);
        OstatokText.Text = "ОСТАТОК";
        elements.Add(OstatokText);



        template.Elements = elements;

        for (int i = 0; i < template.Elements.Count; i++)
        {
            template.Elements[i].template = template;
        }

        return template;
    }
    // Работа с XML
    // Сохранить шаблон
    public bool SaveTemplate(LabelTemplate Template, string XMLPath)
    {
        bool Done = true;
        try
        {
            // FileMode.Create truncates an existing file or creates a new one. A save therefore
            // replaces the previous template fully.
            System.IO.FileStream fs = new System.IO.FileStream(XMLPath, System.IO.FileMode.Create);
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(LabelTemplate));
            xs.Serialize(fs, Template);
            fs.Close();
        }
        catch (System.Exception ex)
        {
            // Any failure, whether a bad path, a locked file or a serialization error, is logged
            // and reported only through the false return value.
            Debug.Log("Error on saving template\n" + ex);
            Done = false;
        }
		return Done;
    }

	// Загружает шаблон
	public LabelTemplate LoadTemplate(string XMLPath)
	{
		try
		{
			System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(LabelTemplate));
			System.IO.FileStream fs = new System.IO.FileStream(XMLPath, System.IO.FileMode.Open);
			System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
			// DTDs in the file are skipped and no external resources are resolved while reading.
			// Only the plain element structure is deserialized.
			settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
			settings.XmlResolver = null;
			System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fs, settings);
            LabelTemplate Template = (LabelTemplate)xs.Deserialize(reader);
			reader.Close();
			fs.Close();

			// The template link is marked XmlIgnore, so deserialized elements have it null until
			// this loop restores it.
			for(int i = 0; i < Template.Elements.Count; i++)
			{
				Template.Elements [i].template = Template;
			}

			return Template;
		}
		catch (System.Exception ex)
		{
			// Callers get null for any failure, including a missing file or XML that does not
			// match LabelTemplate.
			Debug.Log("Error on Load Template\n "+ex);
			return null;
		}
	}
}

/// <summary>
/// This is the shared state for every label element. Coordinates are kept as strings and converted
/// to pixels only when Pos or Size is read, so the owning template must be set first.
/// </summary>
[System.Serializable]
public class LabelElement : LabelElementInterface
{
    public LabelElementType Type { get; set; }
    private string name = "";
    [System.Xml.Serialization.XmlIgnore]
    public LabelTemplate template;
    public string Name { get => name; set => name = value; }
    public string Length { get; set; }
    public string Height { get; set; }
    public string X { get; set; }
    public string Y { get; set; }
    public int Rotation { get; set; }

	[System.Xml.Serialization.XmlIgnore]
    public System.Drawing.SolidBrush LBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
    /// <summary>
    /// The brush itself is not serialized, so its colour is saved and restored through this ARGB
    /// integer. Setting it changes the existing brush's colour in place.
    /// </summary>
    public int LColor { get => LBrush.Color.ToArgb(); set => LBrush.Color = System.Drawing.Color.FromArgb(value); }
    /// <summary>
    /// Subclasses hide this empty method with new instead of overriding it. A call through a
    /// LabelElement-typed reference runs this body and draws nothing.
    /// </summary>
    public void Draw(System.Drawing.Graphics gr)
    {

    }
    /// <summary>
    /// X and Y are converted through the template's inDPI into pixel offsets, and Length and Height
    /// are converted the same way for Size.
    /// </summary>
    public Vector2 Pos { get => new Vector2 (template.inDPI(X), template.inDPI(Y)); }
	public Vector2 Size { get => new Vector2(template.inDPI(Length), template.inDPI(Height)); }
}

// Текст
[System.Serializable]
public class Label_Text : LabelElement
{
    /// <summary>
    /// This is the text that is measured and drawn. For types other than Users_Text it is
    /// presumably filled from order data by the template before drawing.
    /// </summary>
    public string Text = "";
    public bool BestSize;
    public LabelTextElementType StringType = LabelTextElementType.Part_Size;

    [System.Xml.Serialization.XmlIgnore]
    private System.Drawing.Font Font { get => new System.Drawing.Font(FontName, FontSize);  }
    public string FontName { get => _fontName; set => _fontName = value; }
    private string _fontName = "Arial";
    public float FontSize { get => _fontSize; set => _fontSize = value; }
    private float _fontSize = 15;
    public LabelText_Alignment_Horizon AlignHorizon = LabelText_Alignment_Horizon.Center;
    public LabelText_Alignment_Vertical AlignVertical = LabelText_Alignment_Vertical.Center;

    public Label_Text()
    {

    }

    /// <summary>
    /// The colour goes into the inherited brush through LColor. Type is set to Text so that the
    /// element kind survives serialization.
    /// </summary>
    public Label_Text(string x, string y, string L, string H, LabelTextElementType stringType, string fontName, float fontSize, System.Drawing.Color color, bool bestSize, LabelText_Alignment_Horizon AlignHor, LabelText_Alignment_Vertical AlignVert, int RotationAngle)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        FontName = fontName;
        FontSize = fontSize;
        BestSize = bestSize;
        LColor = color.ToArgb();
        Rotation = RotationAngle;
        Type = LabelElementType.Text;
        AlignHorizon = AlignHor;
        AlignVertical = AlignVert;
        StringType = stringType;
    }
    public new void Draw(System.Drawing.Graphics gr)
    {
        // The origin moves to the element's top-left corner before rotation, so the text turns
        // about that corner, not about the page origin.
        gr.TranslateTransform(Pos.x, Pos.y);
        gr.RotateTransform(Rotation);


        if (BestSize == true)
        {
            // Вычисляем наиболее подходящий размер шрифта
            FontSize = 150;
            bool correctsizefont = false;
            while (!correctsizefont)
            {
				System.Drawing.Font measureFont = Font;
				System.Drawing.SizeF sizeinpixelf = gr.MeasureString(Text, measureFont);

                // The font shrinks in 0.5-point steps until the text fits both width and height.
                // For example, text that first fits at 42 points is reached after 216 steps down
                // from 150.
                if (Size.x < sizeinpixelf.Width || Size.y < sizeinpixelf.Height)
                {
                    FontSize = FontSize - 0.5f;
                    measureFont.Dispose();
                }
                else
                {
                    measureFont.Dispose();
                    correctsizefont = true;
                }
            }
        }

		float leftrigt = 0;
		float upboud = 0;

		// The offsets below are measured from the final font, so alignment uses the size chosen by
		// the search.
		System.Drawing.SizeF sizestring = gr.MeasureString(Text, Font);

        switch (AlignHorizon)
        {
            case (LabelText_Alignment_Horizon.Left): leftrigt = 0; break;
            // Centring splits the spare space evenly. In a 300-pixel box, text 200 pixels wide
            // starts at 50. Text wider than the box gives a negative offset and overhangs on both
            // sides.
            case (LabelText_Alignment_Horizon.Center): leftrigt = (Size.x - sizestring.Width) / 2; break;
            case (LabelText_Alignment_Horizon.Right): leftrigt = (Size.x - sizestring.Width) ; break;
        }

        switch (AlignVertical)
        {
            case (LabelText_Alignment_Vertical.Top): upboud = 0; break;
            case (LabelText_Alignment_Vertical.Center): upboud = (Size.y - sizestring.Height) / 2; break;
            case (LabelText_Alignment_Vertical.Bottom): upboud = (Size.y - sizestring.Height) ; break;
        }

        gr.DrawString(Text, Font, (System.Drawing.Brush)LBrush, new System.Drawing.PointF(leftrigt, upboud));

        // Clearing the transform returns the Graphics to page coordinates for the next element.
        gr.ResetTransform();
	}
}

// Прямоугольник
[System.Serializable]
public class Label_Rect : LabelElement
{
    /// <summary>
    /// The pen is not serialized directly, so its width and colour are saved through these two
    /// properties.
    /// </summary>
    public float PenWidth { get => Rect_Pen.Width; set => Rect_Pen.Width = value; }
    public int PenColor { get => Rect_Pen.Color.ToArgb(); set => Rect_Pen.Color = System.Drawing.Color.FromArgb(value); }
	public bool Filled { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    private System.Drawing.Pen Rect_Pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);

	public Label_Rect()
	{
	}
    
    /// <summary>
    /// The outline form keeps the caller's Pen object as it is, so rectangles built from one pen
    /// share it.
    /// </summary>
    public Label_Rect(string x, string y, string L, string H, System.Drawing.Pen Border_pen)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        Rect_Pen = Border_pen;
		Filled = false;
        Rotation = 0;
        Type = LabelElementType.Rectangle;
    }
    /// <summary>
    /// The colour form fills the area with the inherited brush and keeps the default 2-pixel black
    /// pen, which is not used while Filled is true.
    /// </summary>
    public Label_Rect(string x, string y, string L, string H, System.Drawing.Color color)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        LColor = color.ToArgb();
		Filled = true;
        Rotation = 0;
        Type = LabelElementType.Rectangle;
    }
    public new void Draw(System.Drawing.Graphics gr)
    {
        gr.TranslateTransform(Pos.x, Pos.y);
        gr.RotateTransform(Rotation);

		if (Filled == true) {
			// Filled boxes use float pixel sizes, while outlines below are rounded to whole
			// pixels, so the two can differ by under a pixel.
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, Size.x, Size.y);
			gr.FillRectangle (LBrush, rect);
		} else {
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, Mathf.RoundToInt(Size.x), Mathf.RoundToInt(Size.y));
			gr.DrawRectangle(Rect_Pen, rect);
		}

		// ResetTransform on the next line already clears both translation and rotation. This
		// inverse rotation does not change the end state.
		gr.RotateTransform (-Rotation);
        gr.ResetTransform();
    }
}

// Линия для обложки и аппликатора
[System.Serializable]
public class Label_Edging : LabelElement
{
    public PartSide4 Side;
    [System.Xml.Serialization.XmlIgnore]
    public LabelEdgingImageType lineType = LabelEdgingImageType.None;

    public Label_Edging()
    {

    }

    public Label_Edging(string x, string y, string L, string H, System.Drawing.Color color, PartSide4 side, int RotationAngle)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        LColor = color.ToArgb();
        Side = side;
        Rotation = RotationAngle;
        Type = LabelElementType.EdgingLine;
    }
    public new void Draw(System.Drawing.Graphics gr)
    {
        gr.TranslateTransform(Pos.x, Pos.y);
        gr.RotateTransform(Rotation);

        switch (lineType)
        {
            //Линия
            case (LabelEdgingImageType.Line):
				gr.FillRectangle(LBrush, new System.Drawing.RectangleF (0, 0, Size.x, Size.y));
                break;
            //Штриховка
            case (LabelEdgingImageType.Shtrih):
                // The width is split into 18 equal steps, with three 4-step bars at 0, 7 and 14
                // separated by 3-step gaps. The last bar ends exactly at the right edge. For a
                // width of 180, C is 10 and the bars cover 0–40, 70–110 and 140–180.
                float C = (float)Size.x / 18;
				gr.FillRectangle(LBrush, new System.Drawing.RectangleF (0 +  0 * C, 0, C*4, Size.y));
				gr.FillRectangle(LBrush, new System.Drawing.RectangleF (0 +  7 * C, 0, C*4, Size.y));
				gr.FillRectangle(LBrush, new System.Drawing.RectangleF (0 + 14 * C, 0, C*4, Size.y));
                break;
        }

        gr.ResetTransform();
    }
}

// Слоты для аппликатора
[System.Serializable]
public class Label_Slots : LabelElement
{
    public PartSide4 Side;
    [System.Xml.Serialization.XmlIgnore]
    public LabelEdgingImageType lineType = LabelEdgingImageType.None;

    public Label_Slots()
    {

    }

    public Label_Slots(string x, string y, string L, string H, System.Drawing.Color color, PartSide4 side, int RotationAngle)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        LColor = color.ToArgb();
        Side = side;
        Rotation = RotationAngle;
        Type = LabelElementType.SlotLine;
    }

    public new void Draw(System.Drawing.Graphics gr)
    {
        gr.TranslateTransform(Pos.x, Pos.y);
        gr.RotateTransform(Rotation);

        switch (lineType)
        {
            //Слоты
            case (LabelEdgingImageType.None):
                System.Drawing.Pen pen = new System.Drawing.Pen(LBrush.Color, 5);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // GDI+ scales dash entries by the pen width. With width 5, this gives 100-pixel
                // dashes and 50-pixel gaps.
                pen.DashPattern = new float[] { 20f, 10f };

                // The two dashed lines run along the top and bottom edges of the element's box,
                // not through its middle.
                gr.DrawLine(pen, 0, 0, Size.x, 0);
                gr.DrawLine(pen, 0, Size.y, Size.x, Size.y);

                break;
        }

        gr.ResetTransform();
    }
}

// Изображения
[System.Serializable]
public class Label_Image : LabelElement
{
    public string Path { get; set; }
	public string FileName { get; set; }
	public bool StreamingAsset;

    public Label_Image()
    {

    }

    /// <summary>
    /// The rotation argument is ignored, and images are always created unrotated.
    /// </summary>
    public Label_Image(string x, string y, string L, string H, int RotationAngle, string path, string filename, bool streaming)
    {
        X = x;
        Y = y;
        Length = L;
        Height = H;
        Path = path;
		FileName = filename;
		StreamingAsset = streaming;
        Rotation = 0;
		Type = LabelElementType.Image;
    }
    public new void Draw(System.Drawing.Graphics gr)
    {
        gr.TranslateTransform(Pos.x, Pos.y);
        gr.RotateTransform(Rotation);
        try
        {
			// When StreamingAsset is set, the stored Path is replaced at draw time, so a loaded
			// template finds its images in the current build's streaming assets folder.
			if (StreamingAsset == true) 
			{
				Path = Application.streamingAssetsPath;
			}

            System.Drawing.Image im = System.Drawing.Image.FromFile(System.IO.Path.Combine (Path, FileName) );
            gr.DrawImage(im, 0, 0, Size.x, Size.y);
        }
        catch (System.Exception)
        {
            // Any failure to load or draw the image is logged as a missing file. The label is
            // still produced without the image.
            Debug.Log("Label Image File not found\nPath: " + Path + "\n FileName: " + FileName);
        }
        gr.ResetTransform();
    }
}

// Типы расположения объектов на наклейке
[System.Serializable]
public class LabelText_Alignment
{
    /// <summary>
    /// This class pairs a horizontal and a vertical alignment, both centred by default. Label_Text
    /// keeps its own two alignment fields rather than using this type.
    /// </summary>
    public LabelText_Alignment_Horizon Horizon = LabelText_Alignment_Horizon.Center;
    public LabelText_Alignment_Vertical Vertical = LabelText_Alignment_Vertical.Center;

    public LabelText_Alignment()
    {

    }

    public LabelText_Alignment(LabelText_Alignment_Horizon horizon, LabelText_Alignment_Vertical vertical)
    {
        Horizon = horizon;
        Vertical = vertical;
    }
}
