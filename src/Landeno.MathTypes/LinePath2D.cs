namespace Landeno.MathTypes;

/// <summary>
/// LinePath klasse für 2D
/// </summary>
public class LinePath2D
{
    #region Class member declarations

    List<Vector2D> _points;

    bool _checkPointsOnChange;
    int _minimumPointCount;
    bool _closed;

    #endregion

    #region Konstruktors and dtor

    /// <summary>
    /// Konstruktor
    /// </summary>
    public LinePath2D()
    {
        _points = [];
        _checkPointsOnChange = false;
        _closed = false;
        _minimumPointCount = AbsoluteMinimumPointCount;
    }

    /// <summary>
    /// Kopierkonstruktor
    /// </summary>
    /// <param name="other">Das zu kopierende Objekt</param>
    public LinePath2D(LinePath2D other)
    {
        // The points are copied, so the two paths can change independently.
        _points = new(other.Points);
        _checkPointsOnChange = other.CheckPointsOnChange;
        _closed = other.Closed;
        // MinimumPointCount immer nach Closed setzen, da MinimumpointCount von Closed abhängt
        _minimumPointCount = other.MinimumPointCount;
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="points">Initial zu setzende Punkte</param>
    /// <param name="closed">Gibt an, ob der Linienzug geschlossen ist oder nicht.</param>
    public LinePath2D(IEnumerable<Vector2D> points, bool closed)
    {
        _points = new(points);
        _checkPointsOnChange = false;
        _closed = closed;
        _minimumPointCount = AbsoluteMinimumPointCount;
    }
    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="points">Initial zu setzende Punkte</param>
    /// <param name="closed">Gibt an, ob der Linienzug geschlossen ist oder nicht.</param>
    public LinePath2D(IEnumerable<Vector3D> points, bool closed)
    {
        _points = new(points.Select(vec => new Vector2D(vec)));
        _checkPointsOnChange = false;
        _closed = closed;
        _minimumPointCount = AbsoluteMinimumPointCount;
    }

    /// <summary>
    /// Verbindet Punkteliste mit den Linien des Pfads
    /// </summary>
    /// <param name="points">Zuverbindende Punkteliste</param>
    /// <param name="closed">Angabe, ob Pfad als geschlossen behandelt wird</param>
    public void Attach(List<Vector2D> points, bool closed)
    {
        // The list is attached without copying, so later changes by either side are seen by both.
        _points = points;
        _checkPointsOnChange = false;
        _closed = closed;
        _minimumPointCount = AbsoluteMinimumPointCount;
    }
    #endregion

	#region Properties

	/// <summary>
	/// Gibt die Punkte des Linienzugs aus
	/// </summary>
	public IList<Vector2D> Points => _points;

    /// <summary>
	/// Gibt die Linien des Linienzugs zurück
	/// </summary>
	public IEnumerable<Line2D> Lines
    {
        get
        {
            // With no points ptCount is -1, and a closed path then reads index -1 and throws.
            int ptCount = _points.Count - 1;
            for (int i = 0; i < ptCount; ++i)
            {
                yield return new Line2D(_points[i], _points[i + 1]);
            }
            if (_closed)
            {
                yield return new Line2D(_points[ptCount], _points[0]);
            }
        }
    }
	/// <summary>
	/// Gibt die Linie am übergebenen Index zurück.
	/// </summary>
	/// <param name="index">Index der gewünschten Linie.</param>
	/// <returns><see cref="Line2D"/>, falls Punkte vorhanden und Index vorhanden; sonst null.</returns>
	public Line2D? GetLine(int index)
	{
		MathTypesModule.Assert(this, index >= 0 && index < _points.Count, "Ungültiger Index");
		// The last index names the closing segment, which exists only for a closed path.
		if (index < _points.Count - 1)
		{
			return new Line2D(_points[index], _points[index + 1]);
		}
		else if (!_closed)
		{
			return null;
		}
		return new Line2D(_points[index], _points[0]);
	}

    /// <summary>
    /// Indexer für Zugriff auf Linien
    /// </summary>
    public Line2D? this[int i] => GetLine(i);

    /// <summary>
    /// Gibt an ob Punkte bei jeder Änderung geprüft werden sollen oder nicht.
    /// Sollte bei sehr sehr größen Datenmengen auf gesetzt auf false gesetzt werden, sonst steigt die Laufzeit quadratisch.
    /// </summary>
    public bool CheckPointsOnChange
    {
        get { return _checkPointsOnChange; }
        set { _checkPointsOnChange = value; }
    }

    /// <summary>
    /// A closed path needs 3 points to enclose an area, an open one needs 2 to form a line.
    /// </summary>
    private int AbsoluteMinimumPointCount => _closed ? 3 : 2;

    /// <summary>
    /// Gibt die minimale Punktanzahl für einen gültigen Linienzug an.
    /// </summary>
    public int MinimumPointCount
    {
        // Both getter and setter keep at least the absolute minimum (3 when closed, 2 when open).
        get => Math.Max(_minimumPointCount, AbsoluteMinimumPointCount);
        set => _minimumPointCount = Math.Max(value, AbsoluteMinimumPointCount);
    }

    /// <summary>
    /// Gibt an, ob der Linienzug geschlossen (letzter Punkt ist mit erstem Punkt verbunden) ist oder nicht.
    /// </summary>
    public bool Closed
    {
        get => _closed;
        set
        {
            _closed = value;
            // Gleichzeitig auch bei Einstellung überprüfen, da MinimumpointCount von Closed abhängt
            _minimumPointCount = Math.Max(_minimumPointCount, AbsoluteMinimumPointCount);
        }
    }

    /// <summary>
    /// Prüft, ob Pfad valide ist, sprich: Punktanzahl und Schnittfreiheit.
    /// </summary>
    public bool Valid => _points.Count >= _minimumPointCount && !HasSelfIntersections();


    /// <summary>
    /// Gibt die Boundingbox des Linienzugs zurück
    /// </summary>
	public BoundingBox2D BoundingBox => new(_points);

    /// <summary>
    /// Gibt an, wieviele Linien der <see cref="LinePath2D"/> besitzt.
    /// </summary>
    public int LineCount => _closed ? _points.Count : _points.Count - 1;

    /// <summary>
    /// Gibt die <see cref="OrientationType"/> an.
    /// </summary>
    public OrientationType Orientation
    {
        get
        {
            double norm = Normal;
            if (norm > 0.0)
            {
                return OrientationType.CounterClockwise;
            }
            else if (norm < 0.0)
            {
                return OrientationType.Clockwise;
            }

            return OrientationType.NotDefined;
        }
    }

    /// <summary>
    /// Gibt die Fläche des Pfads zurück.
    /// </summary>
    public double Area => Math.Abs(Normal) / 2;

    /// <summary>
    /// Gibt den Mittelpunkt der Punkte des Linienzugs zurück.
    /// </summary>
    public Vector2D Center
    {
        get
        {
            // Throws on an empty path.
            var sum = _points[0];
            for (int i = 1; i < _points.Count; i++)
            {
                sum += _points[i];
            }
            sum /= _points.Count;
            return sum;
        }
    }

    /// <summary>
    /// Gibt den Mittelpunkt des Linienzugs zurück.
    /// </summary>
    public Vector2D Centroid
    {
        get
        {
            Vector2D c = Vector2D.Zero;
            double accumulatedArea = 0.0;

            Vector2D p0 = _points[_points.Count - 1];
            for (int i = 0; i < _points.Count; ++i)
            {
                var p1 = _points[i];
                double a = (p0.X * p1.Y) - (p0.Y * p1.X);
                accumulatedArea += a;
                c += (p0 + p1) * a;
                p0 = p1;
            }

            // The shoelace-weighted centroid divides by three times twice the area; zero area
            // gives non-finite coordinates.
            c /= (3 * accumulatedArea);
            return c;
        }
    }
    #endregion
    #region Publics

    /// <summary>
    /// Setzt die Punkteliste neu.
    /// </summary>
    public void SetPoints(IEnumerable<Vector2D> points)
    {
        _points.Clear();
        _points.AddRange(points);
    }

    /// <summary>
    /// Fügt einen Punkt dem Linienzug hinzu.
    /// </summary>
    /// <param name="point">Neuer Punkt.</param>
    /// <returns>True, wenn Punkt erfolgreich eingefügt wurde; sonst false.</returns>
    public bool AddPoint(Vector2D point)
    {
        // With checking enabled a point is rejected when it would make the path cross itself.
        if (_checkPointsOnChange && !CanInsertPoint(_points.Count, point))
        {
            return false;
        }
        _points.Add(point);
        return true;
    }
	/// <summary>
	/// Fügt einen Punkt dem Linienzug an der Stelle index ein.
	/// </summary>
	/// <param name="index">Position, an der der Punkt eingefügt wird.</param>
	/// <param name="point">Neuer Punkt.</param>
	/// <returns><see langword="true"/>, wenn Punkt erfolgreich eingefügt wurde; sonst <see langword="false"/>.</returns>
	public bool InsertPoint(int index, Vector2D point)
    {
        // Index equal to Count is allowed and appends.
        if(index < 0 || index > _points.Count) return false;
        if (_checkPointsOnChange && !CanInsertPoint(index, point))
        {
            return false;
        }
        _points.Insert(index, point);
        return true;
    }

    /// <summary>
    /// Entfernt den Punkt am übergebenen Index
    /// </summary>
    /// <param name="index">Index des zu entfernende Punkts.</param>
    /// <returns><see langword="true"/>, wenn Punkt gültig und erfolgreich entfernt wurde; sonst <see langword="false"/>.</returns>
    public bool RemovePoint(int index)
    {
        if (index < 0 || index >= _points.Count) return false;
        if (_checkPointsOnChange && !CanRemovePoint(index))
        {
            return false;
        }
        _points.RemoveAt(index);
        return true;
    }

    /// <summary>
    /// Ändert den Punkt am übergebenen Index
    /// </summary>
    /// <param name="index">Index des zu ändernden Punkts.</param>
    /// <param name="point">Neuer Position des Punkts.</param>
    /// <returns><see langword="true"/>, wenn Punkt gültig und erfolgreich geändert wurde; sonst <see langword="false"/>.</returns>
    public bool ModifyPoint(int index, Vector2D point)
    {
        if (index < 0 || index >= _points.Count) return false;
        if (_checkPointsOnChange && !CanModifyPoint(index, point))
        {
            return false;
        }
        _points[index] = point;
        return true;
    }

    /// <summary>
    /// Kehrt die Reihenfolge der Punkte um
    /// </summary>
    public void Reverse()
    {
        _points.Reverse();
    }

    /// <summary>
    /// Stellt sicher, dass die Linienzugs-Orientierung der angegebenen entspricht.
    /// </summary>
    /// <param name="orientation"><see cref="OrientationType"/></param>
    public void EnsureOrientation(OrientationType orientation)
    {
        MathTypesModule.Assert(this, orientation != OrientationType.NotDefined, "Falscher Parameter für LinePath-Orientierung");
        if (orientation == Orientation)
        {
            return;
        }

        Reverse();
    }

    /// <summary>
    /// Zählt die Anzahl der Berührungen des Linienzugs mit der übgebenen Linie.
    /// </summary>
    /// <param name="lineToCheck">Zu überprüfende Linie.</param>
    /// <param name="epsilon">Näherungswert</param>
    /// <returns>Anzahl an Berührungen der Linie mit dem Pfad.</returns>
    public int CountTouches(Line2D lineToCheck, double epsilon = 2.220446049250313e-16)
    {
        int touches = 0;
        int ptsCount = _closed ? _points.Count : _points.Count - 1;
        for (int i = 0; i < ptsCount; ++i)
        {
            var line = new Line2D(_points[i], _points[(i + 1) % _points.Count]);
            // A segment counts as touching when its distance to the line is within epsilon,
            // including at an end point.
            if (line.DistanceToSegment(lineToCheck, out _, epsilon).ApproxZero(epsilon))
            {
                ++touches;
            }
        }

        return touches;
    }

    /// <summary>
    /// Prüft, ob die übergeben Linie den Rand berührt (an den Rand angrenzend ist) oder nicht.
    /// </summary>
    /// <param name="lineToCheck">Zu überprüfende Linie.</param>
    /// <param name="epsilon">Näherungswert</param>
    /// <returns>True, wenn Touch enthalten ist; sonst false.</returns>
    public bool HasTouches(Line2D lineToCheck, double epsilon = 2.220446049250313e-16)
    {
        int ptCount = _closed ? _points.Count : _points.Count - 1;
        for (int i = 0; i < ptCount; ++i)
        {
            var line = new Line2D(_points[i], _points[(i + 1) % _points.Count]);
            if (line.DistanceToSegment(lineToCheck, out _, epsilon).ApproxZero(epsilon))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Zählt die Anzahl der Schnittpunkte des Linienzugs mit der übgebenen Linie.
    /// </summary>
    /// <param name="lineToCheck">Zu überprüfende Linie.</param>
    /// <returns>Anzahl an Schnittpunkte der Linie mit dem Pfad.</returns>
    public int CountIntersections(Line2D lineToCheck)
    {
        var bb = BoundingBox;
        // The seed lies beyond the bounding box, so it cannot equal a real intersection and the
        // first hit is always counted.
        var checkPt = new Vector2D(bb.MaxPoint + bb.Size);
        int intersectionCount = 0;

        // ! Anzahl der Linien entpsricht Anzahl Punkte - 1, da Punkte verbunden sind. Ist Path geschlossen, dann gilt Anzahl Punkte wegen Schließung.
        int ptCount = _closed ? _points.Count : _points.Count - 1;
        for (int i = 0; i < ptCount; ++i)
        {
            var line = new Line2D(_points[i], _points[(i + 1) % _points.Count]);
            if (line.StraightLineIntersection(lineToCheck, out var intersection) && line.IsPointOnLine(intersection) &&
                lineToCheck.IsPointInLine(intersection) && !Vector2D.ApproxEqual(intersection, checkPt))
            {
                ++intersectionCount;
                // Consecutive segments that share a vertex return the same point twice;
                // remembering the last hit counts it once.
                checkPt = intersection;
            }
        }
        return intersectionCount;
    }

    /// <summary>
    /// Prüft, ob diese Linie einen Schnittpunkt mit der übergebenen Linie hat, sprich: de Unterschnitten wird oder nicht.
    /// </summary>
    /// <param name="lineToCheck">Zu überprüfende Linie.</param>
    /// <param name="epsilon">Näherungswert</param>
    /// <returns>True, wenn Schnittpunkt enthalten ist; sonst false.</returns>
    public bool HasIntersections(Line2D lineToCheck, double epsilon = 2.220446049250313e-16)
    {
        int ptCount = _closed ? _points.Count : _points.Count - 1;
        for (int i = 0; i < ptCount; ++i)
        {
            // The end point passes no Z value here, unlike the start point.
            var l1 = new Line3D(new Vector3D(Points[i], 0), new Vector3D(Points[(i + 1) % Points.Count]));
            var l2 = new Line3D(new Vector3D(lineToCheck.Start, 0), new Vector3D(lineToCheck.End, 0));
            var isectDist = l1.DistanceToSegment(l2, out var isectPt, epsilon);
            // Hits at segment end points do not count, so shared or touching vertices are not
            // reported as crossings.
            bool isStartEnd = Vector3D.ApproxEqual(isectPt, l1.Start, epsilon) || Vector3D.ApproxEqual(isectPt, l1.End, epsilon) ||
                Vector3D.ApproxEqual(isectPt, l2.Start, epsilon) || Vector3D.ApproxEqual(isectPt, l2.End, epsilon);
            if (isectDist.ApproxZero(epsilon) && !isStartEnd)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Prüft, ob der übergebene Pfad identisch ist.
    /// Punkte und Koordinaten müssen gleich sein, spielt aber keine Rolle in welcher Reihenfolge.
    /// </summary>
    /// <param name="otherPath"><see cref="LinePath2D"/> Zu überprüfende gesamte Linie.</param>
    /// <param name="tolerance">Einzelne Punkt-Toleranz, um äquivalente Punkte zu zählen.</param>
    /// <returns>True, wenn Pfad enthalten ist; sonst false.</returns>
    public bool IsEqual(LinePath2D otherPath, double tolerance)
    {
        var settings = new PointComparisonSettings { tolerance = tolerance };
        // * NOTE: Toleranz nicht überstrapazieren!
        var p0 = new LinePath2D(this);
        var p1 = new LinePath2D(otherPath);
        IList<Vector2D> pts = p0.Points;
        IList<Vector2D> pts2 = p1.Points;
        // Eine Polyline muss immer positive Fläche haben, selbst wenn identische Punkte direkt hintereinander existieren, darf diese Fläche diese Anzahl durch Cleanup nicht beeinflussen, weshalb wir sie nehmen.
        if (!MathFunctions.ApproxEquals(p0.Area, p1.Area, 1E-5))
        {
            return false;
        }

        p0.RemoveEqualPoints();
        p0.RemoveCollinearPoints();
        p1.RemoveEqualPoints();
        p1.RemoveCollinearPoints();
        // pts and pts2 still refer to the lists of the copies, so the counts here are taken after
        // the cleanup.
        int ptCount = pts.Count;
        if (ptCount != pts2.Count)
        {
            return false;
        }

        // Both copies are given the same winding so the walk compares points in matching order.
        p0.EnsureOrientation(OrientationType.Clockwise);
        p1.EnsureOrientation(OrientationType.Clockwise);

        if (!InitPtIndexes(pts, pts2, out int i0, out int i1, ref settings))
        {
            return false;
        }

        for (int i = 0; i < ptCount; ++i)
        {
            // The modulo lets the walk run ptCount steps from any start and wrap to the start of
            // the list.
            var pt0 = pts[i0 % ptCount];
            var pt1 = pts2[i1 % ptCount];
            if (!Vector2D.ApproxEqual(pt0, pt1, settings.tolerance))
            {
                return false;
            }

            ++i0;
            ++i1;
        }

        return true;
    }

    /// <summary>
    /// Prüft, ob der übergebene Punkt im Linienzug enthalten ist.
    /// </summary>
    /// <param name="point">Zu prüfender Punkt.</param>
    /// <returns>True, wenn enthalten; sonst false.</returns>
    public bool IsPointInside(Vector2D point)
    {
        // ? https://stackoverflow.com/questions/217578/how-can-i-determine-whether-a-2d-point-is-within-a-polygon?noredirect=1lq=1
        double pointX = point.X;
        double pointY = point.Y;
        int numPoints = _points.Count;
        int j = numPoints - 1;
        int i = 0;
        // Crossing test on horizontal rays: a segment counts when its end points lie on different
        // sides of the point's Y and the crossing lies at or to the right of the point's X.
        bool lastYisInside = _points[j].Y >= pointY;
        bool isInside = false;
        var bbox = new BoundingBox2D();
        for (; i != numPoints; ++i)
        {
            var pt = _points[i];
            bbox.Extend(pt);
            bool pointYisInside = pt.Y >= pointY;
            if (lastYisInside != pointYisInside)
            {
                bool pointXisInside = _points[j].X >= pointX;
                if (pointXisInside == (pt.X >= pointX))
                {
                    if (pointXisInside)
                    {
                        isInside = !isInside;
                    }
                }
                else if (pt.X - (pt.Y - pointY) * (_points[j].X - pt.X) / (_points[j].Y - pt.Y) >= pointX)
                {
                    isInside = !isInside;
                }
            }

            lastYisInside = pointYisInside;
            j = i;
        }
        // Points on the boundary are inconsistent under the ray test, so inside the bounding box
        // with a 1E-3 margin, lying on the edges also counts as inside.
        if (!isInside && bbox.Contains(point, 1E-3))
        {
            var oldClosed = _closed;
            // _closed is changed temporarily, so this method is not safe for concurrent use of the
            // same instance.
            _closed = true; // ! Natürlich muss die Überprüfung als closed passieren
            isInside = IsPointOnPath(point);
            _closed = oldClosed;
        }
        return isInside;
    }

    /// <summary>
    /// Prüft, ob der übergebene Punkt am übergebenen Mindestabstand vom Rand im Linienzug enthalten ist.
    /// </summary>
    /// <param name="point">Zu prüfender Punkt.</param>
    /// <param name="distanceToBoundary">Suchradius von innen; muss größer gleich Null sein. Bei Null entspricht das Ergebnis <see cref="IsPointInside(Vector2D)"/>.</param>
    /// <returns>True, wenn enthalten; sonst false.</returns>
    public bool IsPointInside(Vector2D point, double distanceToBoundary)
    {
        if (!IsPointInside(point))
        {
            return false;
        }
        foreach (var line in Lines)
        {
            // Only edges whose perpendicular foot falls on them count; the small epsilon lets a
            // distance equal to the limit pass.
            if (line.OrthogonalDistanceToPoint(point, out double dist) && dist <= distanceToBoundary - 1.1920928955078125e-07)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Prüft, ob der übergebene Punkt auf dem Linienzug liegt.
    /// </summary>
    /// <remarks> Berücksichtigt aktuelle Closed-Einstellung. </remarks>
    /// <param name="point">Zu prüfender Punkt.</param>
    /// <returns>True, wenn enthalten; sonst false.</returns>
    public bool IsPointOnPath(Vector2D point)
    {
        return Lines.Any(line => line.IsPointOnLine(point));
    }

    /// <summary>
    /// Berechnet, ob übergebene Punkt auf dem Linienpfad liegt und gibt den ersten zugehörigen Punktindex zurück, falls ja.
    /// </summary>
    /// <param name="point">Übergebener Punkt</param>
    /// <returns>Nullbasierter Startpunktindex des zugehörigen Linienelement. -1, falls Punkt nicht auf dem Linienpfad liegt.</returns>
    public int GetPointOnPath(Vector2D point)
    {
        if (_closed)
        {
            int ptCount = _points.Count;
            for (int i = 0; i < ptCount; ++i)
            {
                var pt0 = _points[i];
                var pt1 = _points[(i + 1) % ptCount];
                var l = new Line2D(pt0, pt1);
                if (l.IsPointInLine(point))
                {
                    return i;
                }
            }
        }
        else
        {
            int ptCount = _points.Count - 1;
            for (int i = 0; i < ptCount; ++i)
            {
                var pt0 = _points[i];
                var pt1 = _points[i + 1];
                var l = new Line2D(pt0, pt1);
                if (l.IsPointInLine(point))
                {
                    return i;
                }
            }
        }

        return -1;
    }
    /// <summary>
    /// Skaliert den Linienpfad in X- und Y-Richtung mit Skalierfaktoren.
    /// </summary>
    /// <param name="factorX">Skalierungsfaktor für x Koordinate</param>
    /// <param name="factorY">Skalierungsfaktor für y Koordinate</param>
    public void Scale(double factorX, double factorY)
    {
        int ptCount = _points.Count;
        for (int i = 0; i < ptCount; ++i)
        {
            _points[i] = new Vector2D(_points[i].X * factorX, _points[i].Y * factorY);
        }
    }

    /// <summary>
    /// Prüft, ob Punkte dieses Pfads in übergebene Pfad enthalten sind und gibt diese im Fall Parameter ausgegen zurück.
    /// </summary>
    /// <param name="points">Übergebene Punkte.</param>
    /// <param name="commonPoints">Ausgabeparameter. Gibt die enthaltenen Punkte zurück.</param>
    /// <returns>True, wenn enthalten; sonst false.</returns>
    public bool HasCommonPoints(IEnumerable<Vector2D> points, ICollection<Vector2D> commonPoints)
    {
        bool ret = false;
        foreach (var thisPt in _points)
        {
            foreach (var otherPt in points)
            {
                if (Vector2D.ApproxEqual(thisPt, otherPt))
                {
                    commonPoints.Add(thisPt);
                    ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Prüft, ob einer der Punkte der Liste im Pfad enthalten ist.
    /// </summary>
    /// <param name="points">Übergebene Punkte.</param>
    /// <returns>True, wenn einer enthalten; sonst false.</returns>
    public bool HasCommonPoints(IEnumerable<Vector2D> points)
    {
        return _points.Any(thisPoint => points.Any(otherPoint => Vector2D.ApproxEqual(thisPoint, otherPoint)));
    }

    /// <summary>
    /// Prüft, ob Linien dieses Pfads in übergebenen Pfad enthalten sind und gibt diese im Fall als Parameter ausgegene zurück.
    /// </summary>
    /// <param name="otherPath">Übergebener Pfad.</param>
    /// <param name="tolerance">Einzelne Punkt-Toleranz, um äquivalente Punkte zu zählen.</param>
    /// <returns>True, wenn einer enthalten; sonst false.</returns>
    public bool HasCommonLines(LinePath2D otherPath, double tolerance)
    {
        int ptCount = _points.Count;
        var otherPts = otherPath._points;
        int otherPtCount = otherPts.Count;
        for (int i = 0; i < ptCount; ++i)
        {
            var pt0 = _points[i];
            var pt1 = _points[(i + 1) % ptCount];
            for (int k = 0; k < otherPtCount; ++k)
            {
                var otherPt0 = otherPts[k];
                var otherPt1 = otherPts[(k + 1) % otherPtCount];
                if (Vector2D.ApproxEqual(pt0, otherPt0, tolerance) && Vector2D.ApproxEqual(pt1, otherPt1, tolerance) ||
                    Vector2D.ApproxEqual(pt0, otherPt1, tolerance) && Vector2D.ApproxEqual(pt1, otherPt0, tolerance))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Prüft, ob Linien dieses Pfad in übergebenen Pfad enthalten sind, findet jeweilige Indizes von Linien und gibt diese im Fall als Parameter ausgegene zurück.
    /// </summary>
    /// <param name="otherPath">Übergebener Pfad.</param>
    /// <param name="tolerance">Einzelne Punkt-Toleranz, um äquivalente Punkte zu zählen.</param>
    /// <returns>Liste von Indexpaaren, Liste somit leer, falls keine geteilte Linie existiert</returns>
    public IList<KeyValuePair<int[], int[]>> GetCommonLineIndexes(LinePath2D otherPath, double tolerance)
    {
        int ptCount = _points.Count;
        var otherPts = otherPath._points;
        int otherPtCount = otherPts.Count;
        var ret = new List<KeyValuePair<int[], int[]>>();
        for (int i = 0; i < ptCount; ++i)
        {
            int idx0 = i;
            int idx1 = (i + 1) % ptCount;
            var pt0 = _points[idx0];
            var pt1 = _points[idx1];
            for (int k = 0; k < otherPtCount; ++k)
            {
                int otherIdx0 = k;
                int otherIdx1 = (k + 1) % otherPtCount;
                var otherPt0 = otherPts[otherIdx0];
                var otherPt1 = otherPts[otherIdx1];
                if (Vector2D.ApproxEqual(pt0, otherPt0, tolerance) && Vector2D.ApproxEqual(pt1, otherPt1, tolerance))
                {
                    ret.Add(new([idx0, idx1], [otherIdx0, otherIdx1]));
                }
                else if (Vector2D.ApproxEqual(pt0, otherPt1, tolerance) && Vector2D.ApproxEqual(pt1, otherPt0, tolerance))
                {
                    ret.Add(new([idx0, idx1], [otherIdx1, otherIdx0]));
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Prüft, ob eine Linie an den übergebenen Punkten des Pfads enthalten ist und somit übereinstimt.
    /// </summary>
    /// <param name="startPoint">Startpunkt der Linie.</param>
    /// <param name="endPoint">Endpunkt der Linie.</param>
    /// <param name="tolerance">Einzelne Punkt-Toleranz, um äquivalente Punkte zu zählen.</param>
    /// <param name="startIndex">Ausgabeparameter für Startindex des Punkts.</param>
    /// <param name="endIndex">Ausgabeparameter für Endindex des Punkts.</param>
    /// <returns>True, wenn enthalten; sonst false.</returns>
    public bool GetPointIndexes(Vector2D startPoint, Vector2D endPoint, double tolerance, out int startIndex, out int endIndex)
    {
        startIndex = endIndex = -1;
        for (int i = 0; i < _points.Count && (startIndex == -1 || endIndex == -1); ++i)
        {
            if (Vector2D.ApproxEqual(startPoint, _points[i], tolerance))
            {
                startIndex = i;
            }
            if (Vector2D.ApproxEqual(endPoint, _points[i], tolerance))
            {
                endIndex = i;
            }
        }

        if (startIndex >= 0 && endIndex >= 0)
        {
            int ptDistance = Math.Abs(startIndex - endIndex);
            if (ptDistance == 1 || (_closed && ptDistance == _points.Count - 1))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Überführt zwei Punkte, die zusammen in einer Linie lagen in einem Punkt; entfernt zusammenfallende Linien
    /// </summary>
    public void RemoveCollinearPoints()
    {
        if (_closed)
        {
            // Walks backward so removals do not shift indices that still need checking; a point is
            // removed when the incoming and outgoing directions are the same.
            for (int i = _points.Count - 1; i >= 0; --i)
            {
                var pt0 = _points[i];
                var dir0 = pt0 - _points[(i - 1 + _points.Count) % _points.Count];
                var dir1 = _points[(i + 1) % _points.Count] - pt0;
                dir0.Normalize();
                dir1.Normalize();
                if (Vector2D.ApproxEqual(dir0, dir1))
                {
                    _points.RemoveAt(i);
                }
            }
        }
        else
        {
            // End points of an open path are always kept; only interior points can be merged.
            for (int i = _points.Count - 2; i > 0; --i)
            {
                var pt0 = _points[i];
                var dir0 = pt0 - _points[i - 1];
                var dir1 = _points[i + 1] - pt0;
                dir0.Normalize();
                dir1.Normalize();
                if (Vector2D.ApproxEqual(dir0, dir1))
                {
                    _points.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Entfernt Duplikate bzw. übereinanderinder liegende Punkte.
    /// </summary>
    public void RemoveEqualPoints()
    {
        // For a closed path, a last point that repeats the first is redundant because the closing
        // segment already connects them.
        while (_closed && _points.Count > 1 && Vector2D.ApproxEqual(_points[0], _points[_points.Count - 1]))
        {
            _points.RemoveAt(_points.Count - 1);
        }

        // Walks backward so a removal does not shift the next pair still to be compared.
        for (int i = _points.Count - 2; i >= 0; --i)
        {
            var pt0 = _points[i];
            var pt1 = _points[i + 1];
            if (Vector2D.ApproxEqual(pt0, pt1))
            {
                _points.RemoveAt(i + 1);
            }
        }
    }

    //! Finds first found self touching point and returns true, will return false once no touches were found and false to ends the recursive process.
    //! Point is found at index parameter, position index at index two.
    bool FindSelfTouchingPoint(out int pointIndex, out int touchPositionIndex)
    {
        if (_closed)
        {
            int ptCount = _points.Count;
            // The segment itself and its own two end points are excluded, leaving ptCount - 2
            // other points to test.
            int ptCount2 = ptCount - 2; // Eigene Lage ist zu ignorieren
            for (int i = 0; i < ptCount; ++i)
            {
                var pt0 = _points[i];
                var pt1 = _points[(i + 1) % ptCount];
                var line = new Line2D(pt0, pt1);

                for (int k = 0; k < ptCount2; ++k)
                {
                    // Starts at the point after the segment's end and wraps around.
                    int idx = (i + 2 + k) % ptCount;
                    var cmpPt = _points[idx];
                    // Prüft ausgehend von Linie, ob check-Punkt auf Linie liegt.
                    if (line.IsPointInLine(cmpPt))
                    {
                        // Index des Punkts, an dem ein anderes Punktelement den Linienzug berührt
                        pointIndex = idx;
                        // Index des Punkts von dem aus diese Berührung ausgeht
                        touchPositionIndex = i;
                        return true;
                    }
                }
            }

        }
        else
        {
            MathTypesModule.Fail(this, "Nicht implementiert");
        }

        pointIndex = -1;
        touchPositionIndex = -1;
        return false;
    }

    /// <summary>
    /// Splittet den Pfad in mehrere einzelnen Pfade an genau der Stelle, wo  a touches a point.
    /// </summary>
    /// <param name="newPaths">Liste der erzeugten Pfade.</param>
    public bool SplitPathOnTouchingPoints(IList<LinePath2D> newPaths)
    {
        //! Touching point is version of point on line that gets checked, only closed objects this method is working for so far, therefore we assume an closed object.
        if (_closed)
        {
            int index, touchIndex;
            if (!FindSelfTouchingPoint(out index, out touchIndex))
            {
                return false;
            }

            int ptCount = _points.Count;
            // The split runs from the touching point to the end point of the touched segment, so
            // both halves include the contact.
            touchIndex++;
            touchIndex %= ptCount;
            var path1 = new LinePath2D() { Closed = true };
            for (int i = index; i % ptCount != touchIndex; i++)
            {
                path1.AddPoint(_points[i % ptCount]);
            }
            // A half that splits further adds its own pieces through the recursion; only a half
            // that cannot split is added as it is.
            if (path1.Points.Count >= path1.MinimumPointCount && !path1.SplitPathOnTouchingPoints(newPaths))
            {
                newPaths.Add(path1);
            }

            var path2 = new LinePath2D() { Closed = true };
            for (int i = touchIndex; i % ptCount != index; i++)
            {
                path2.AddPoint(_points[i % ptCount]);
            }

            // The second loop stops before index, so the touching point is added to close the
            // second half at the contact.
            path2.AddPoint(_points[index]); // Orgiginal-Touching-Punkt ergänzen
            if (path2.Points.Count >= path2.MinimumPointCount && !path2.SplitPathOnTouchingPoints(newPaths))
            {
                newPaths.Add(path2);
            }
            return true;
        }

        return false;
    }
    /// <summary>
    /// Berechnet den nächstgelegenen Punkt auf dem Linienzug zum übergebenen Punkt.
    /// </summary>
    /// <param name="point">Referenzpunkt für die Berechung des nächstgelegenen Punkts.</param>
    /// <param name="closestPointOnPath">Nächstgelegener Punkt auf dem Linienzug</param>
    /// <returns>Index der gefundenen Linie am Linienzug, sonst -1.</returns>
    public int GetClosestPointOnPath(Vector2D point, out Vector2D closestPointOnPath)
    {
        return GetClosestPointOnPath(point, null, out closestPointOnPath);
    }

	/// <summary>
	/// Berechnet den nächstgelegenen Punkt auf dem Linienzug zum übergebenen Punkt.
	/// </summary>
	/// <param name="point">Referenzpunkt für die Berechung des nächstgelegenen Punkts.</param>
	/// <param name="lineValidationFunc">Funktion, mit der die Auswahl der gesuchten Linie eingeschränkt werden kann. Lässt man es weg, dann wird jede Linie überprüft.</param>
	/// <param name="closestPointOnPath">Nächstgelegener Punkt auf dem Linienzug</param>
	/// <returns>Index der gefundenen Linie am Linienzug, sonst -1.</returns>
	public int GetClosestPointOnPath(Vector2D point, Func<Line2D, bool>? lineValidationFunc, out Vector2D closestPointOnPath)
    {
        double minDistanceFound = double.PositiveInfinity;
        closestPointOnPath = point;
        int lineIndex = -1;
        double remainingLengthToEndPoint = double.NegativeInfinity;

        int currentLineIndex = 0;
        foreach (var line in Lines)
        {
            bool validLine = true;
            if (lineValidationFunc != null)
            {
                validLine = lineValidationFunc(line);
            }

            if (!validLine)
            {
                ++currentLineIndex;
            }
            else
            {
                var lineDir = line.Direction;
                if (lineDir.IsZero())
                {
                    ++currentLineIndex; // Leere Linie: ignorieren
                    continue;
                }

                lineDir.Normalize();
                var vec = point - line.Start;
                Vector2D intersectionPt;
                double currentMinDist;
                double lengthToIntersectionPt = lineDir * vec;
                // The foot lies before this segment's start; if the previous segment ended before
                // its own foot by more than this, the point overhangs at their shared vertex and
                // this segment is skipped.
                if (lengthToIntersectionPt < 0)
                {
                    currentMinDist = vec.GetLengthSquared();
                    intersectionPt = line.Start;
                    if (lengthToIntersectionPt < remainingLengthToEndPoint)
                    {
                        // ! Punkt überhängend (rechts/unten) -> hier Linie nicht nehmen
                        currentMinDist = double.PositiveInfinity;
                    }
                    remainingLengthToEndPoint = double.NegativeInfinity;
                }
                else if (lengthToIntersectionPt > line.Length)
                {
                    currentMinDist = (point - line.End).GetLengthSquared();
                    intersectionPt = line.End;
                    remainingLengthToEndPoint = line.Length - lengthToIntersectionPt;
                }
                else
                {
                    // Squared distance from Pythagoras: |vec|² minus the squared projection; Abs
                    // absorbs small negative results from rounding.
                    currentMinDist = Math.Abs(vec.GetLengthSquared() - lengthToIntersectionPt * lengthToIntersectionPt); //! Distanz zu Linie: Norm-Satz des Pythagoras L^2 + x^2 = y^2
                    intersectionPt = (lengthToIntersectionPt * lineDir) + line.Start;
                    remainingLengthToEndPoint = double.NegativeInfinity;
                }

                // The <= lets a later segment at the same distance win.
                if (currentMinDist <= minDistanceFound)
                {
                    // ! Falls Strecke identisch, nehme den nachfolgende
                    minDistanceFound = currentMinDist;
                    closestPointOnPath = intersectionPt;
                    lineIndex = currentLineIndex;
                }
                ++currentLineIndex;
            }
        }
        return lineIndex;
    }

    //! Does a blind search in x and y direction in the boundingbox for good points.
    //! Controlls amount of points in x resp. y direction to spead it.
    /// <summary>
    /// Erzeugt ein regelmäßiges Raster von Punkten innerhalb der Umrandung des Pfads. Anzahl X- und Y-Punkte dient zur Kontrolle des Spreads in x und y Richtung.
    /// </summary>
    /// <param name="nrX">Anzahl X-Punkte.</param>
    /// <param name="nrY">Anzahl Y-Punkte.</param>
    /// <returns>Liste von Punkten</returns>
    public IEnumerable<Vector2D> CreateSymmetricalGridPoints(int nrX, int nrY)
    {
        MathTypesModule.Assert(this, nrX >= 1, "Anzahl der Punkte in X Richtung der Boundingbox müssen mindestens 1 sein");
        MathTypesModule.Assert(this, nrY >= 1, "Anzahl der Punkte in Y Richtung der Boundingbox müssen mindestens 1 sein");

        var box = new BoundingBox2D(_points);
        // A degenerate box with zero width or height yields no grid points.
        if (box.MinSize <= 0)
        {
            yield break;
        }
        var bbSize = box.Size;
        var dx = bbSize.X / nrX;
        var dy = bbSize.Y / nrY;
        // Samples cell centres, for example nrX = 4 on width 8 gives x = 1, 3, 5, 7.
        for (double x = dx / 2; x < bbSize.X; x += dx)
        {
            for (double y = dy / 2; y < bbSize.Y; y += dy)
            {
                var checkPt = box.MinPoint + new Vector2D(x, y);
                if (IsPointInside(checkPt))
                {
                    yield return checkPt;
                }
            }
        }
    }
    #endregion

    #region Statics

    /// <summary>
    /// Schneide Linie mit angegebenem offenen Pfad und kehre geschnittenen Linienindex bei Erfolg zurück
    /// </summary>
    /// <param name="pathPoints">Punkte des Pfads zum Prüfen.</param>
    /// <param name="lineToCheck">Linie zum Prüfen</param>
    /// <returns>Index der Linie am Pfad</returns>
    public static int CheckIntersectionsOpen(IList<Vector2D> pathPoints, Line2D lineToCheck)
    {
        // Hinweis: letzter Punkt wird nicht mehr berücksichtigt, kann dann die letzte Linie nicht selbst-schneiden (mittel nächste Linie auch nicht)
        int ptCount = pathPoints.Count - 1;
        for (int i = 0; i < ptCount; ++i)
        {
            var line = new Line2D(pathPoints[i], pathPoints[i + 1]);
            if (line.StraightLineIntersection(lineToCheck, out var isectPt, GeometricTolerance.defaultLinearTolerance) && line.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Schneide Linie mit angegebenem Abschnitt eines offenen Pfads und kehre geschnittenen Linienindex bei Erfolg zurück
    /// </summary>
    /// <param name="pathPoints">Punkte des Pfads zum Prüfen.</param>
    /// <param name="lineToCheck">Linie zum Prüfen</param>
    /// <param name="firstIndex">Erster Index des zu berücksichtigenden Linienzugs</param>
    /// <param name="lastIndex">Letzter Index des zu berücksichtigenden Linienzugs</param>
    /// <returns>Index der Linie am Pfad</returns>
    public static int CheckIntersectionsOpen(IList<Vector2D> pathPoints, Line2D lineToCheck, int firstIndex, int lastIndex)
    {
        if (lastIndex <= firstIndex)
        {
            return -1;
        }

        // lastIndex is clamped to the last point; segments stop before lastIndex - 1, so the
        // segment that ends at lastIndex is not tested.
        if (lastIndex > pathPoints.Count - 1)
        {
            lastIndex = pathPoints.Count - 1;
        }

        // Hinweis: letzter Punkt wird nicht mehr berücksichtigt, kann dann die letzte Linie nicht selbst-schneiden (mittel nächste Linie auch nicht)
        for (int i = firstIndex; i < lastIndex - 1; ++i)
        {
            var line = new Line2D(pathPoints[i], pathPoints[i + 1]);
            if (line.StraightLineIntersection(lineToCheck, out var isectPt, GeometricTolerance.defaultLinearTolerance) && line.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Schneide Linie mit angegebenem Pfad und kehre geschnittenen Linienindex bnei Erfolg zurück
    /// </summary>
    /// <param name="pathPoints">Punkte des Pfads zum Prüfen.</param>
    /// <param name="lineToCheck">Linie zum Prüfen</param>
    /// <returns>Index der Linie am Pfad</returns>
    public static int CheckIntersectionsClosed(IList<Vector2D> pathPoints, Line2D lineToCheck)
    {
        int ptCount = pathPoints.Count;
        for (int i = 0; i < ptCount; ++i)
        {
            var line = new Line2D(pathPoints[i], pathPoints[(i + 1) % ptCount]);
            if (line.StraightLineIntersection(lineToCheck, out var isectPt, GeometricTolerance.defaultLinearTolerance) && line.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance) && lineToCheck.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Schneide Linie mit angegebenem Pfad und kehre geschnittenen Linienindex bnei Erfolg zurück
    /// </summary>
    /// <param name="pathPoints">Punkte des Pfads zum Prüfen.</param>
    /// <param name="lineToCheck">Linie zum Prüfen</param>
    /// <param name="firstIndex">Erster Index des zu berücksichtigenden Linienzugs</param>
    /// <param name="lastIndex">Letzter Index des zu berücksichtigenden Linienzugs</param>
    /// <returns>Index der Linie am Pfad</returns>
    public static int CheckIntersectionsClosed(IList<Vector2D> pathPoints, Line2D lineToCheck, int firstIndex, int lastIndex)
    {
        int ptCount = pathPoints.Count;
        // Both bounds must be valid point indices, because the walk compares them after the
        // modulo.
        if (firstIndex >= ptCount || lastIndex >= ptCount)
        {
            return -1;
        }

        // Walks forward with wrap-around from firstIndex and stops before the segment that starts
        // at lastIndex.
        for (int id = firstIndex; id % ptCount != lastIndex; ++id)
        {
            var line = new Line2D(pathPoints[id % ptCount], pathPoints[(id + 1) % ptCount]);
            if (line.StraightLineIntersection(lineToCheck, out var isectPt, GeometricTolerance.defaultLinearTolerance) && line.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance) && lineToCheck.IsPointOnLine(isectPt, GeometricTolerance.defaultLinearTolerance))
            {
                return id % ptCount;
            }
        }
        return -1;
    }

    //! Checks, if a given point can be inserted in the path without making the path invalid.
    private bool CanInsertPoint(int index, Vector2D point)
    {
        if (_points.Count < AbsoluteMinimumPointCount)
        {
            return true; // Bei leeren Punktlisten einfach einfügen
        }

        if (_closed)
        {
            // Appending at Count maps to 0, the closing position between the last and the first
            // point.
            index %= _points.Count; // Für append: Index auf 0 zurückspringen
            int idxp1 = (_points.Count + index - 1) % _points.Count;
            var line = new Line2D(_points[idxp1], point);
            // The range runs from index to idxp1, which skips the segment being split, whose end
            // points would always register as a hit.
            if (CheckIntersectionsClosed(_points, line, index, idxp1) != -1)
            {
                return false;
            }

            line = new Line2D(point, _points[index]);
            return CheckIntersectionsClosed(_points, line, index, idxp1) == -1;
        }

        int ptCount = _points.Count - 1;
        if (index == 0)
        {
            var line = new Line2D(point, _points[0]);
            return CheckIntersectionsOpen(_points, line) == -1;
        }
        else if (index == _points.Count)
        {
            var line = new Line2D(_points[ptCount], point);
            return CheckIntersectionsOpen(_points, line) == -1;
        }
        else
        {
            var line = new Line2D(_points[index - 1], point);
            // (* Aktuelle Linie gegen Punkte prüfen, vom Ursprung aus Betrachtet vor dieser Linie *)
            if (CheckIntersectionsOpen(_points, line, 0, index - 1) != -1)
            {
                return false;
            }

            // (* Natürlich muss auch gegen die restlichen Punkte kollidiert werden! *)
            if (CheckIntersectionsOpen(_points, line, index, ptCount) != -1)
            {
                return false;
            }

            line = new Line2D(point, _points[index]);

            // (* Aktuelle Linie gegen Punkte prüfen, vom Ursprung aus Betrachtet vor dieser Linie *)
            if (CheckIntersectionsOpen(_points, line, 0, index - 1) != -1)
            {
                return false;
            }

            // (* Natürlich muss auch gegen die restlichen Punkte kollidiert werden! *)
            return CheckIntersectionsOpen(_points, line, index, ptCount) == -1;
        }
    }

    //! Checks, if a given point can be modify the targeted point in the path without making the path invalid.
    private bool CanModifyPoint(int index, Vector2D point)
    {
        if (_points.Count < AbsoluteMinimumPointCount)
        {
            return true; // Bei leeren Punktlisten einfach einfügen
        }

        if (_closed)
        {
            index %= _points.Count; // Für append: Index auf 0 zurückspringen
            int idxp1 = (_points.Count + index - 1) % _points.Count;
            // idxp2 is the neighbour after the moved point; testing from idxp2 to idxp1 leaves out
            // both segments that touch the moved point.
            int idxp2 = (index + 1) % _points.Count;
            var line = new Line2D(_points[idxp1], point);
            if (CheckIntersectionsClosed(_points, line, idxp2, idxp1) != -1)
            {
                return false;
            }

            line = new Line2D(point, _points[idxp2]);
            return CheckIntersectionsClosed(_points, line, idxp2, idxp1) == -1;
        }
        else
        {
            int ptCount = _points.Count - 1;
            if (index == 0)
            {
                var line = new Line2D(point, _points[1]);
                return CheckIntersectionsOpen(_points, line, 1, ptCount) == -1;
            }
            else if (index == ptCount)
            {
                var line = new Line2D(_points[ptCount - 1], point);
                return CheckIntersectionsOpen(_points, line, 0, ptCount - 1) == -1;
            }
            else
            {
                var line = new Line2D(_points[index - 1], point);
                // Aktuelle Linie gegen Punkte prüfen, vom Ursprung aus Betrachtet vor dieser Linie
                if (CheckIntersectionsOpen(_points, line, 0, index - 1) != -1)
                {
                    return false;
                }

                //  Natürlich muss auch gegen die restlichen Punkte kollidiert werden!
                if (CheckIntersectionsOpen(_points, line, index + 1, ptCount) != -1)
                {
                    return false;
                }

                // Aktuelle Linie gegen Punkte prüfen, vom Ursprung aus Betrachtet vor dieser Linie
                line = new Line2D(point, _points[index + 1]);
                if (CheckIntersectionsOpen(_points, line, 0, index - 1) != -1)
                {
                    return false;
                }

                // Natürlich muss auch gegen die restlichen Punkte kollidiert werden!
                return CheckIntersectionsOpen(_points, line, index + 1, ptCount) == -1;
            }
        }
    }

    //! Checks, if the point at the given index can be removed from the path without making the path invalid.
    private bool CanRemovePoint(int index)
    {
        // An empty path has nothing to remove.
        if (_points.Count <= 0)
        {
            // Wenn Liste eh leer, dann deaktivieren
            return false;
        }

        if (_closed)
        {
            index %= _points.Count; // Für append: Index auf 0 zurückspringen
            int idxp1 = (_points.Count + index - 1) % _points.Count;
            int idxp2 = (index + 1) % _points.Count;
            // Removing a point joins its two neighbours; the new segment is tested against all
            // segments except the two it replaces.
            var line = new Line2D(_points[idxp1], _points[idxp2]);
            // ! Immer nur idxp2 enthalten, da index die aktuelle Linie ist!
            return CheckIntersectionsClosed(_points, line, idxp2, idxp1) == -1;
        }
        else
        {
            int ptCount = _points.Count - 1;
            // Endpunkte eines offenen Linienzugs können immer entfernt werden
            if (index == 0 || index == ptCount)
            {
                return true;
            }

            var line = new Line2D(_points[index - 1], _points[index + 1]);
            // Aktuelle Linie gegen Punkte prüfen, vom Ursprung aus Betrachtet vor dieser Linie
            if (CheckIntersectionsOpen(_points, line, 0, index - 1) != -1)
            {
                return false;
            }

            // Natürlich muss auch gegen die restlichen Punkte kollidiert werden!
            return CheckIntersectionsOpen(_points, line, index + 1, ptCount) == -1;
        }
    }


    bool HasSelfIntersections()
    {
        if (_closed)
        {
            int pointCount = _points.Count;
            // Three points of a closed path cannot cross themselves.
            if (pointCount < 4)
            {
                return false;
            }

            for (int i = 0; i < pointCount; ++i)
            {
                var line = new Line2D(_points[i], _points[(i + 1) % pointCount]);
                // Each segment is tested from two segments ahead up to the one before it, so
                // neighbours that share an end point are excluded.
                if (CheckIntersectionsClosed(_points, line, (i + 2) % pointCount, (i - 1 + pointCount) % pointCount) != -1)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            int pointCount = _points.Count - 1;
            for (int i = 0; i < pointCount; ++i)
            {
                var line0 = new Line2D(_points[i], _points[i + 1]);
                if (CheckIntersectionsOpen(_points, line0, 0, i) != -1)
                {
                    return true;
                }
                if (CheckIntersectionsOpen(_points, line0, i + 1, pointCount) != -1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private double Normal
    {
        get
        {
            double sum = 0.0;

            // Starting from the last point makes the sum include the closing edge, whatever Closed
            // is. For example, the unit square (0,0),(1,0),(1,1),(0,1) gives 2, which is
            // counter-clockwise.
            Vector2D p0 = _points[_points.Count - 1];
            foreach (var p1 in _points)
            {
                sum += (p0.X * p1.Y) - (p0.Y * p1.X);
                p0 = p1;
            }
            return sum;
        }
    }
    #endregion

    #region Cutting / Slicing
    /// <summary>
    /// Vergrößert den Sichtpfad um die angegebene Breite.
    /// </summary>
    /// <param name="width">Größe des Wachstums. S.o. Hinweis: Wert muss positiv sein.</param>
    /// <returns>Verbreiterter <see cref="LinePath2D"/>, <see langword="null"/> wenn nicht möglich.</returns>
    public LinePath2D? Grow(double width)
    {
        // Grow reuses the inward shrinking offset with a negated width, so points move outward.
        width *= -1;

        var ret = new LinePath2D() { Closed = true }; //! bewusste Entscheidung, rückgabe immer geschlossen, erfordert weniger Handling im aufrufer
        int maxIndex = _points.Count - 1;
        // At least two points are needed to form an edge.
        if (maxIndex < 1)
        {
            return null;
        }

        // Normal is twice the signed area; a clockwise path (negative) gets norm 1, anything else
        // -1.
        double norm = Normal < 0 ? 1 : -1; // (* norm hier idR 1 -> ausser, wenn Polylînie an erster Stelle umgdreht ist *)
        // An open path uses its first point as its own predecessor, so the first edge normal is
        // zero and only the following edge sets the offset.
        var pPrev = _closed ? _points[maxIndex] : _points[0];
        var pCur = _points[0];
        Vector2D pNext;
        for (int i = 0; i < maxIndex; ++i)
        {
            pNext = _points[i + 1];
            ret.AddPoint(pCur + CalcShrinkingOffset(width, pPrev, pCur, pNext, norm));
            pPrev = pCur;
            pCur = pNext;
        }
        pNext = _points[_closed ? 0 : maxIndex];
        ret.AddPoint(pCur + CalcShrinkingOffset(width, pPrev, pCur, pNext, norm));
        return ret;
    }

    /// <summary>
    /// Verkleinert den Sichtpfad um die angegebene Breite.
    /// </summary>
    /// <remarks> Losgelöst vom aktuellen Closed-Modus verhält sich der Pfad so, als wäre er geschlossen. </remarks>
    /// <param name="width">Größe des Schrumpfens. S.o. Hinweis: Wert muss positiv sein.</param>
    /// <returns>Verkleinerter <see cref="LinePath2D"/>, <see langword="null"/> wenn nicht möglich.</returns>
    public LinePath2D? Shrink(double width)
    {
        var ret = new LinePath2D() { Closed = true }; //! bewusste Entscheidung, rückgabe immer geschlossen, erfordert weniger Handling im aufrufer
        int maxIndex = _points.Count - 1;
        if (maxIndex < 1)
        {
            return null;
        }

        double norm = Normal < 0 ? 1 : -1; // (* norm hier idR 1 -> ausser, wenn Polylînie an erster Stelle umgdreht ist *)
        var pPrev = _closed ? _points[maxIndex] : _points[0];
        var pCur = _points[0];
        Vector2D pNext;
        for (int i = 0; i < maxIndex; ++i)
        {
            pNext = _points[i + 1];
            ret.AddPoint(pCur + CalcShrinkingOffset(width, pPrev, pCur, pNext, norm));
            pPrev = pCur;
            pCur = pNext;
        }
        pNext = _points[_closed ? 0 : maxIndex];
        ret.AddPoint(pCur + CalcShrinkingOffset(width, pPrev, pCur, pNext, norm));

        if (_closed)
        {
            // Clip mutates ret; it removes offset points that fell outside the original outline.
            ret.Clip(this);

            // ! Wird nach dem Clippen die Polylinie aufgespalten, so wird die zweitgrößte Polylinie genommen, falls sich distanzbedingt mehrere ergeben
            var paths = new List<LinePath2D>();
            ret.SplitIntoLoops(paths);
            // The second largest loop is chosen on purpose, so the largest one is not used; with
            // at most one loop the clipped ret is returned unchanged.
            var secondLargestPath = FindSecondLargestPath(paths);
            if (secondLargestPath != null)
            {
                ret = secondLargestPath;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fügt Punkte an den Stellen ein, wo der Pfad sich selbst schneiden würde.
    /// </summary>
    public void InsertPointsAtSelfInterSections()
    {
        // ! idx defines the running index of the first loop,
        // ! inner loop (idx2) can find semantically identical pairs in the contrary loop ((0, 1), (1, 0)) or even in the same direction when the polyline closes
        int ptCount = _points.Count;
        for (int idx1 = 0; idx1 < ptCount;)
        {
            int idx1p1 = (idx1 + 1) % ptCount;
            var line1 = new Line2D(_points[idx1], _points[idx1p1]);

            bool loopBreak = false;
            //! skip all points before idx1 except for the last one, as it connects to idx1
            // ! Dbrei sieht man hier, dass es genügt, innerhalb einer selben "Linie" drauf zu prüfen, da nur individuelle Linien am Pfad vergleichen werden müssen,
            // ! mehr ist auch nicht möglich
            int ptCount2 = idx1 == 0 ? ptCount - 1 : ptCount;
            // Starts two segments later so a line is never tested against itself or the segment
            // that shares its end point; for idx1 = 0 the last segment is excluded because it
            // closes onto point 0.
            for (int idx2 = idx1 + 2; idx2 < ptCount2;)
            {
                int idx2p1 = (idx2 + 1) % ptCount;
                var line2 = new Line2D(_points[idx2], _points[(idx2p1) % ptCount]);
                bool insertedInLine2 = false;
                // Lines have at least a non-end-point intersection
                if (line1.Touches(line2, out var isect))
                {
                    if (line1.IsParallel(line2))
                    {
                        // ! Ist isect eine der Linien-Endpunkten, dann prüfe, ob der andere Endpunkt zwischen den Endpunkten liegt: Wenn ja, füge diesen ein
                        // ! Normalfall ist, am jeweilen Punkt (lineidx+1) einzufügen
                        if (CheckedInsertPoint(_points, line2.Start, line1, idx1 + 1) || CheckedInsertPoint(_points, line2.End, line1, idx1 + 1))
                        {
                            // ! parallel lines only share one (one line is sclicing through current line)
                            ++ptCount;
                            loopBreak = true;
                            break;
                        }
                        else if (CheckedInsertPoint(_points, line1.Start, line2, idx2 + 1) || CheckedInsertPoint(_points, line1.End, line2, idx2 + 1))
                        {
                            ++ptCount;
                            // A point inserted after idx2 moves the remaining points one place up,
                            // so the inner bound grows and idx2 stays to recheck the shortened
                            // line2.
                            ++ptCount2; // Aktuelle Schleife erhöht, Loopbreak vermeiden
                            insertedInLine2 = true;
                        }
                    }
                    else
                    {
                        if (CheckedInsertPoint(_points, isect, line1, idx1 + 1))
                        {
                            ++ptCount;
                            loopBreak = true;
                            break;
                        }
                        else if (CheckedInsertPoint(_points, isect, line2, idx2 + 1))
                        {
                            ++ptCount;
                            ++ptCount2; // Aktuelle Schleife erhöht, Loopbreak vermeiden
                            insertedInLine2 = true;
                        }
                    }
                }

                if (!insertedInLine2)
                {
                    // ! Nach dem Einfügen wird die verkürzte Linie erneut geprüft
                    ++idx2;
                }
            }

            // idx1 only advances once its segment produced no insertion, so each piece of a split
            // segment is tested again.
            if (!loopBreak)
            {
                // ! only increase if no point was inserted in this iteration
                ++idx1;
            }
        }
    }

    /// <summary>
    /// Schneidet die Polylinie an denen eines anderen Pfads.
    /// </summary>
    /// <param name="other">Anderer Pfad.</param>
    public void InsertPointsAtIntersection(LinePath2D other)
    {
        // idCount counts segments; only a closed path wraps its last segment back to point 0.
        int idCount = Closed ? _points.Count : _points.Count - 1;
        int otherCount = other.Closed ? other._points.Count : other._points.Count - 1;
        for (int id = 0; id < idCount; ) //! id um 1 inkrementieren, wenn alle Punkte für id bearbeitet sind
        {
            int cp1 = (id + 1) % _points.Count;
            var srcL = new Line2D(_points[id], _points[cp1]);
            bool ptInserted = false;
            for (int o = 0; o < otherCount; ++o)
            {
                int ncp1 = (o + 1) % other._points.Count;
                var otherL = new Line2D(other._points[o], other._points[ncp1]);
                if (srcL.Touches(otherL, out var isect))
                {
                    if (srcL.IsParallel(otherL))
                    {
                        // ! Ist isect eine der Linien-Endpunkten, dann prüfe, ob der andere Endpunkt zwischen den Endpunkten liegt: Wenn ja, füge diesen ein
                        // ! Normalfall ist, am jeweilen Punkt (lineidx+1) einzufügen
                        if (!CheckedInsertPoint(_points, otherL.Start, srcL, id + 1) && !CheckedInsertPoint(_points, otherL.End, srcL, id + 1))
                        {
                            continue;
                        }
                        else
                        {
                            // The inserted point splits the current segment; id is kept so the
                            // first half is checked again against every other segment.
                            ++idCount;
                            ptInserted = true;
                            break;
                        }
                    }
                    else
                    {
                        if (CheckedInsertPoint(_points, isect, srcL, id + 1))
                        {
                            ++idCount;
                            ptInserted = true;
                            break;
                        }
                    }
                }
            }

            if (!ptInserted)
            {
                //! Nur wenn kein Punkt eingefügt wurde, ist die beiden Touches gefunden und die nächste Linie kann auf insertPts an touches geprüft werden.
                ++id;
            }
        }
    }

    /// <summary>
    /// Überschneidet/Clippt den Pfad mit dem anderen Pfad.
    /// </summary>
    /// <param name="other">Anderer Pfad.</param>
    public void Clip(LinePath2D other)
    {
        // Splitting at the crossings first lets the removal below keep exactly the parts on or
        // inside the other path.
        InsertPointsAtIntersection(other);

        int ptCount = _points.Count;
        int pIdCount = 0;
        while (pIdCount < ptCount)
        {
            // Removing shifts later points down, so the index only advances when the point is
            // kept.
            if (!other.IsPointInside(_points[pIdCount]) && !other.IsPointOnPath(_points[pIdCount]))
            {
                _points.RemoveAt(pIdCount);
                --ptCount;
            }
            else
            {
                ++pIdCount;
            }
        }
    }

    /// <summary>
    /// Berechnet den Versatz eines Punkts beim Schrumpfen bzw. Wachsen anhand seiner Nachbarpunkte.
    /// </summary>
    /// <param name="width">Größe des Versatzes.</param>
    /// <param name="prev">Vorheriger Punkt.</param>
    /// <param name="actu">Aktueller Punkt.</param>
    /// <param name="next">Nächster Punkt.</param>
    /// <param name="norm">Orientierungsfaktor der Normalen.</param>
    /// <returns>Versatz des aktuellen Punkts.</returns>
    static Vector2D CalcShrinkingOffset(double width, Vector2D prev, Vector2D actu, Vector2D next, double norm)
    {
        // Edge normals are rotated 90 degrees; norm flips them so that a positive width always
        // moves inward, whatever the winding.
        var normalPrev = new Vector2D((actu.Y - prev.Y) * norm, (prev.X - actu.X) * norm);
        var normalNext = new Vector2D((next.Y - actu.Y) * norm, (actu.X - next.X) * norm);
        double lengthPrevSquared = normalPrev.GetLengthSquared();
        double lengthNextSquared = normalNext.GetLengthSquared();
        if (lengthPrevSquared != 0)
        {
            normalPrev.Normalize();
        }
        if (lengthNextSquared != 0)
        {
            normalNext.Normalize();
        }

        var bisector = normalPrev + normalNext;
        // Opposite normals cancel at a 180 degree turn back, and no offset direction exists there.
        if (bisector.GetLengthSquared() == 0)
        {
            return default;
        }
        if (lengthPrevSquared != 0)
        {
            // Dividing the bisector by its projection onto the edge normal scales it so each
            // adjacent edge moves by exactly width. For example, a right angle with normals (1,0)
            // and (0,1) gives the bisector (1,1), the projection 1, and the offset (width, width).
            return bisector / (bisector * normalPrev) * width;
        }
        if (lengthNextSquared != 0)
        {
            return bisector / (bisector * normalNext) * width;
        }
        return default;
    }

    //! Returns the second largest path given the set of paths
    static LinePath2D? FindSecondLargestPath(in IList<LinePath2D> paths)
    {
        // Areas start at -1 so any real path, even with zero area, ranks above the initial values.
        if (paths.Count > 1)
        {
            int largestIndex = -1;
            int secondLargestIndex = -1;
            double largestArea = -1.0;
            double secondLargestArea = -1.0;
            for (int i = 0; i < paths.Count; ++i)
            {
                double area = paths[i].Area;
                if (area > largestArea)
                {
                    secondLargestArea = largestArea;
                    largestArea = area;
                    secondLargestIndex = largestIndex;
                    largestIndex = i;
                }
                else if (area > secondLargestArea)
                {
                    secondLargestArea = area;
                    secondLargestIndex = i;
                }
            }
            return paths[secondLargestIndex];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Fügt den Punkt an der Stelle nach nach idx ein, wenn der Punkt auf der Linie liegt.
    /// </summary>
    /// <param name="points">Verfügbare Punkte.</param>
    /// <param name="point">Einzufügender Punkt.</param>
    /// <param name="line">Linie für Insert-Prüfung.</param>
    /// <param name="idx">Position, an der der Punkt eingefügt wird, wenn bestätigt wird, dass Punkt auf der Linie liegt.</param>
    /// <returns>True, wenn inserted wurde, sonst false</returns>
    static bool CheckedInsertPoint(in IList<Vector2D> points, Vector2D point, Line2D line, int idx)
    {
        // The bounding test is only a range check; together with the Touches result from the
        // caller it ensures the point lies within the segment and is not one of its end points, so
        // nothing is inserted twice.
        if (point.X >= line.MinX && point.X <= line.MaxX && point.Y >= line.MinY && point.Y <= line.MaxY && !Vector2D.ApproxEqual(point, line.Start) && !Vector2D.ApproxEqual(point, line.End))
        {
            points.Insert(idx, point);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gibt Liste mit Indexlisten zurück, die Punkte gleicher X,Y-Koordinaten enthalten. Bei identischen Punkte entsteht somit eine Liste mit nur einem Index-Eintrag.
    /// </summary>
    /// <returns>Punkte-Indexlisten</returns>
    List<List<int>> GetEqualPoints(out IList<Vector2D> centerPoints)
    {
        int ptCount = _points.Count;
        // Equal points share one list object, so the entry at index k is the same list as at its
        // first index i, and First() yields the group representative.
        var equalPoints = new List<int>[ptCount];
        centerPoints = new List<Vector2D>(ptCount);
        for (int i = 0; i < ptCount; ++i)
        {
            centerPoints.Add(_points[i]);

            if (equalPoints[i] == null)
            {
                equalPoints[i] = new List<int>() { i };
                // ! check all following points and put them into equal group if equal. Prior to it no version has to be checked because it was already checked and is put into a list for other point
                for (int k = i + 1; k < ptCount; ++k)
                {
                    if (Vector2D.ApproxEqual(_points[i], _points[k]))
                    {
                        equalPoints[i].Add(k);
                        // A later point may only join one group, so its slot must still be empty
                        // when it is first matched.
                        MathTypesModule.Assert(this, equalPoints[k] == null);
                        // equal points are put into oneventry into the temporary data structure.
                        equalPoints[k] = equalPoints[i];
                    }
                }
            }
        }

        return equalPoints.ToList();
    }

    /// <summary>
    /// Gibt die Richtung zwischen einem Punkt in der mittleren Linie und einem X0, Y0-äquivalenten Punkt zurück.
    /// </summary>
    /// <param name="centerPoints"><see cref="IList{Vector2D}" /> Punkte des Pfads.</param>
    /// <param name="idx1">Index des zu analysierten Punkts.</param>
    /// <param name="side">Seite zum Analysieren: <see langword="true"/> rechte Seite (im Uhrzeigersinn); <see langword="false"/> linke Seite (gegen den Urzeigersinn)</param>
    /// <param name="idx2">Index des Punkts, der die Richtung rechts/links des selben Punkts (idx1) erstellt.</param>
    /// <returns>Richtung als normalisierter <see cref="Vector2D"/>.</returns>
    static Vector2D GetDirection(in IList<Vector2D> centerPoints, int idx1, bool side, out int idx2)
    {
        Vector2D dir;
        double len;
        int offset = 0;
        do
        {
            if (side)
            {
                ++offset;
            }
            else
            {
                --offset;
            }

            // Adding the count before the modulo keeps a negative offset in range, for example
            // index 0 with offset -1 on 5 points gives 4.
            idx2 = (idx1 + offset + centerPoints.Count) % centerPoints.Count;
            dir = centerPoints[idx2] - centerPoints[idx1];
            len = dir.GetLength();
        } while (len == 0.0 && Math.Abs(offset) < centerPoints.Count);
        dir /= len;

        return dir;
    }
    /// <summary>
    /// Gibt Links abbiegende Liniensegmente basierend auf übergebenem Index i.
    /// </summary>
    /// <param name="i">Index der Position, an der gesucht werden soll.</param>
    /// <param name="equalPoints">Liste äquivalenter Punkte-Indexlisten.</param>
    /// <param name="centerPoints"><see cref="IList{Vector2D}" /> Punkte des Pfads.</param>
    /// <returns>Indexliste möglicher Links abbiegenende Liniensegmente. Liste ist nach dem Winkel im Uhrzeigersinn sortiert.</returns>
    static IList<List<int>> GetLeftTurningSegments(int i, IList<List<int>> equalPoints, IList<Vector2D> centerPoints)
    {
        var ret = new List<List<int>>();

        // get x,y-equal points, calculate normalized direction vectors
        // sort these list, they are now ordered by winkel top down in clock direction -> highest number to lowest
        var dirs = new SortedList<Vector2D, int>(new SortDirectionsClockwiseHelper());
        foreach (int k in equalPoints[i])
        {
            var dirLeft = GetDirection(centerPoints, k, true, out int leftIdx);
            if (!dirs.ContainsKey(dirLeft))
            {
                dirs.Add(dirLeft, leftIdx);
            }

            var dirRight = GetDirection(centerPoints, k, false, out int rightIdx);
            if (!dirs.ContainsKey(dirRight))
            {
                dirs.Add(dirRight, rightIdx);
            }
        }
        if (dirs.Count > 0)
        {
            // Starts from the last direction so that the first segment wraps from the largest-key
            // neighbour to the smallest one; each following segment pairs consecutive neighbours
            // in sorted order.
            int zero = dirs.Last().Value;
            foreach (int dir in dirs.Values)
            {
                // Each entry is [neighbour before, this point, neighbour after] in terms of group
                // representatives, so a point shared by several path positions gets one segment
                // per angular gap.
                var ls_k = new List<int> { equalPoints[zero].First(), i, equalPoints[dir].First() };
                MathTypesModule.Assert(typeof(LinePath2D), ls_k[0] != ls_k[1] && ls_k[1] != ls_k[2] && ls_k[2] != ls_k[0]);
                ret.Add(ls_k);
                // * NOTE:  dir2 is always left turning from zero
                zero = dir;
            }
        }
        return ret;
    }
    /// <summary>
    /// Initialisiert Schleifenstarts(slice).
    /// </summary>
    /// <param name="loopStarts">Destinationspunkte.</param>
    /// <param name="equalPoints">Array an Punkteindexlisten.</param>
    /// <param name="centerPoints"><see cref="IList{Vector2D}" /> Punkte des Pfads.</param>
    static void InitLoopStarts(IDictionary<int, Dictionary<int, List<int>>> loopStarts, IList<List<int>> equalPoints, IList<Vector2D> centerPoints)
    {
        int ptCount = equalPoints.Count;
        for (int i = 0; i < ptCount; ++i)
        {
            // Only the first index of each group of equal points is processed, so each shared
            // location is expanded exactly once.
            if (equalPoints[i].First() == i)
            {
                var lhs_tl = GetLeftTurningSegments(i, equalPoints, centerPoints);

                // ! index at direct relative to index at before like index i+1 points to index i node network
                foreach (var k in lhs_tl)
                {
                    // Keyed by the incoming neighbour, then by the shared point, so
                    // TryCombineSection can look a segment up from the last two indices of a
                    // growing section.
                    if (!loopStarts.TryGetValue(k[0], out var pl_cw))
                    {
                        pl_cw = new Dictionary<int, List<int>>();
                        loopStarts[k[0]] = pl_cw;
                    }

                    // A given (incoming, through) pair may own only one continuation; a second one
                    // would mean the turn order is ambiguous.
                    MathTypesModule.Assert(typeof(LinePath2D), !pl_cw.ContainsKey(k[1]));
                    pl_cw[k[1]] = k;
                }
            }
        }
    }

    /// <summary>
    /// Erstellt <see cref="LinePath2D"/> aus Index-Segmentliste.
    /// </summary>
    /// <param name="section">Liste von Indizes, die den Abschnitt betrifft.</param>
    /// <param name="loops">Ausgabeliste von Pfaden.</param>
    /// <param name="centerPoints"><see cref="IList{Vector2D}" /> Punkte des Pfads.</param>
    static void PathFromSection(IList<int> section, ICollection<LinePath2D> loops, IList<Vector2D> centerPoints)
    {
        int size = section.Count;
        var loopLine = new LinePath2D();
        // ! Falls am Ende der Liste es zur Schließung kommt, einfach "Closed" ausnutzen und Punkte nicht hinzufügen
        if (section[size - 2] == section[0] && section[size - 1] == section[1])
        {
            loopLine.Closed = true;
            size -= 2;
        }
        for (int k = 0; k < size; ++k)
        {
            loopLine.AddPoint(centerPoints[section[k]]);
        }

        loops.Add(loopLine);
    }

    /// <summary>
    /// Versucht einen Sektionsschleif zu kombinieren.
    /// </summary>
    /// <param name="section">Teilpunkte-Indexliste.</param>
    /// <param name="loopStarts">Slice- bzw. Schleifenstarts.</param>
    /// <returns>True, wenn erfolgreich kombiniert wurde; sonst false.</returns>
    static bool TryCombineSection(IList<int> section, IDictionary<int, Dictionary<int, List<int>>> loopStarts)
    {
        int size = section.Count;
        // Continues the section with the segment that starts at its last edge, then consumes that
        // segment so it cannot be walked twice.
        if (loopStarts.TryGetValue(section[size - 2], out var pl_cw) && pl_cw.TryGetValue(section[size - 1], out var ls_k))
        {
            MathTypesModule.Assert(typeof(LinePath2D), ls_k != null && ls_k.Count >= 3);
            MathTypesModule.Assert(typeof(LinePath2D), section[size - 2] == ls_k[0] && section[size - 1] == ls_k[1]);
            for (int j = 2; j < ls_k.Count; ++j)
            {
                section.Add(ls_k[j]);
            }

            RemoveSectionFromLoopStarts(section[size - 2], section[size - 1], pl_cw, loopStarts);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Entfernt die aktuelle Sektion aus der Schleifenstarts.
    /// </summary>
    /// <param name="idx1">Index 1 der zu entfernenden Sektion.</param>
    /// <param name="idx2">Index 2 der zu entfernenden Sektion.</param>
    /// <param name="dict">Dictionary mit Listen, die es zu untersuchen und ggf. zu entfernen gilt.</param>
    /// <param name="loopStarts">Verfügbare Teilpunkte der Schleifenstarts.</param>
    static void RemoveSectionFromLoopStarts(int idx1, int idx2, IDictionary<int, List<int>> dict, IDictionary<int, Dictionary<int, List<int>>> loopStarts)
    {
        dict.Remove(idx2);
        if (dict.Count == 0)
        {
            loopStarts.Remove(idx1);
        }
    }

    /// <summary>
    /// Erstellt anhand der Parameter mehrere <see cref="LinePath2D"/>-Pfade (je nach Struktur der Polylinie).
    /// </summary>
    /// <param name="finishedLoops">Erzeugte Pfade.</param>
    public void SplitIntoLoops(ICollection<LinePath2D> finishedLoops)
    {
        // Crossings must become real vertices first, because the loop search below only connects
        // points that are approximately equal.
        InsertPointsAtSelfInterSections();
        var equalPoints = GetEqualPoints(out var centerPoints);

        // loopStart is the position dictionary. It contains key-position dictionaries which contain possible slice lines.
        // Both are the point starts for all possible lines which may be searched for.
        // int: idx1, idx2: Positions of identical points, the second key, connecting line
        // Dictionary: key:= idx1, value: ((idx2), (ls_k: idx1, idx2, idx+1 als Lines))
        var loopStarts = new Dictionary<int, Dictionary<int, List<int>>>();
        InitLoopStarts(loopStarts, equalPoints, centerPoints);

        //! Main loop in which all possible combinations are enumerated
        var unfinishedSacrificialLoops = new List<LinePath2D>();   // holds sacrificial loops where possible cuts had to be mde, memory of already searched loops. We can ignore the closed cuts loops when the algorithm thinks its was already searched once

        // * NOTE:  idx1, idx2 sind immer von einer Linien-gültigen Punktgruppe, die dann äquivalente Punkte enthalten kann, wenn sie von verschiedenen anderen Linienzügenn, aber an der selben Stelle mit zwei gültigen Punkten kommend aufrufen
        // ! This is the central first loop, which is build up by searching every possible sticking point and create a loop starting from ls_k combinatoric lines.
        while (loopStarts.Count > 0)
        {
            // Always takes the first remaining start; each pass either finishes, extends or
            // removes a section, so the dictionary shrinks or the section grows until it closes.
            var dict = loopStarts.Values.First();
            var section = dict.Values.First(); //! key idx2: value = ls_k
            MathTypesModule.Assert(this, loopStarts.First().Key == section[0] && loopStarts.First().Value == dict);
            MathTypesModule.Assert(this, dict.First().Key == section[1] && dict.First().Value == section);

            int size = section.Count;  // size increases when section is moved to new loop
            // A section is complete when its last two indices repeat its first two, meaning the
            // walk has come back onto its own starting edge.
            if (section[size - 2] == section[0] && section[size - 1] == section[1])
            {
                //! Bei Geschlossenheit wird es wieder einfacher; überführen in einen Endpfad.
                PathFromSection(section, finishedLoops, centerPoints);
                RemoveSectionFromLoopStarts(section[0], section[1], dict, loopStarts);                // ! Übergebene Werte entsprechend der Section
            }
            else if (!TryCombineSection(section, loopStarts))
            {
                //! Gibt kein Match, dann von section einfach als unvollendetem Loop-Path bearbeiten
                PathFromSection(section, unfinishedSacrificialLoops, centerPoints);
                RemoveSectionFromLoopStarts(section[0], section[1], dict, loopStarts);
            }
        }

        // Every section is expected to close; any leftover open section means the turn graph was
        // inconsistent.
        MathTypesModule.Assert(this, unfinishedSacrificialLoops.Count == 0);
    }
    #endregion

    /// <summary>
    /// Berechnet die innere Punkteliste durch Clipping des übergebenen Punktpunkts.
    /// </summary>
    /// <param name="clipPt">Zu clippender Punkt.</param>
    /// <param name="clipNormal">Normalvekor, gegen den geclippt werden soll.</param>
    public LinePath2D GetClippedPath(Vector2D clipPt, Vector2D clipNormal)
    {
        //! Points are neglected when found out of bounds
        if (Points.Count == 0)
        {
            // ! Nothing todo, already clipped or unneccessary -> return rect as is
            return this;
        }

        // The clip normal must have unit length so that the signed distances below are real
        // distances.
        MathTypesModule.Assert(this, Math.Abs(clipNormal.GetLength() - 1) < 1e-5);

        // Schnittgerade bestimmen
        // X*n=(u*n)=C
        double C = clipPt * clipNormal;

        var croppedLine = new LinePath2D();
        int ptCount = Points.Count;
        // Starting from the last point treats the path as closed, whatever Closed is.
        var pointP = Points[ptCount - 1];
        double isPointOutleft = (pointP * clipNormal) - C;
        bool isInsideStart = isPointOutleft < 0.0;
        for (int i = 0; i < ptCount; ++i)
        {
            var pointQ = Points[i];
            double isPointOut = (pointQ * clipNormal) - C;
            bool isInside = isPointOut < 0.0;

            //! Case 4: if the points switch side of the clip boundary
            // - calculate the vector between the two points using alpha as a scaling factor for the clip boundary side
            if (isInsideStart != isInside)
            {
                //! After PGA.pdf:
                // XP = (| a-b|* Q + | a-p| * P)/ (|a-Q| + |a+P|)
                // With collinear criteria in orientation tests, we may not tweak this based on clipping side, because both tweaks would out the opposite sign
                // and are therefore to use. Even if both points are clipped, we have a chance to find a useable intersections point, because the other line is automatically clipped
                // away (may be assumed this way).
                double absIsOutLeft = Math.Abs(isPointOutleft);
                double absIsPointOut = Math.Abs(isPointOut);
                // Linear interpolation by signed distance; for example distances -1 and 3 give the
                // factor 0.25, so the point lies a quarter of the way from P to Q.
                double scalingFactor = absIsOutLeft / (absIsOutLeft + absIsPointOut);
                double remainsIn = 1.0 - scalingFactor;
                var intersectionPt = (scalingFactor * pointQ) + (remainsIn * pointP);
                croppedLine.Points.Add(intersectionPt);
            }

            //! Prüft, ob rechts von Clip zu finden
            // ! Case1: no cliping required, start and stop at the clip boundary-> only add stop point
            // ! Case 3: both points fall outside the clipping boundary, no points need to be added.
            if (!isInside)
            {
                // Points exactly on the clip line are kept.
                croppedLine.Points.Add(pointQ);
            }

            pointP = pointQ;
            isPointOutleft = isPointOut;
            isInsideStart = isInside;
        }
        return croppedLine;
    }

    struct PointComparisonSettings
    {
        public double tolerance;
    }

    /// <summary>
    /// Prüft, ob Punkte von zwei Pfade identisch sind.
    /// </summary>
    /// <param name="iPolyPoints">Punkteliste 1</param>
    /// <param name="kPolyPoints">Punkteliste 2</param>
    /// <param name="iStart">Gefundener Ausgabe-Startindex des Pfads 1.</param>
    /// <param name="kStart">Gefundener Ausgabe-Startindex des Pfads 2.</param>
    /// <param name="settings">Weitere Vergleichsparameter.</param>
    static bool InitPtIndexes(IList<Vector2D> iPolyPoints, IList<Vector2D> kPolyPoints, out int iStart, out int kStart, ref PointComparisonSettings settings)
    {
        iStart = kStart = -1;

        // global Function test: Step 1: finde Startpunkte
        int iPolyPtCnt = iPolyPoints.Count;
        for (int i = 0; i < iPolyPtCnt; ++i)
        {
            var iPolyPoint = iPolyPoints[i];

            int kPolyPtCnt = kPolyPoints.Count;
            for (int k = 0; k < kPolyPtCnt; ++k)
            {
                var kPolyPoint = kPolyPoints[k];
                // Returns the first match from the first list's first points; the loop in IsEqual
                // then walks both lists forward from there.
                if (Vector2D.ApproxEqual(iPolyPoint, kPolyPoint, settings.tolerance))
                {
                    iStart = i;
                    kStart = k;
                    return true;
                }
            }
        }
        return false;
    }

    #region Helpers

    /// <summary>
    /// Orders unit directions by a key of X+1, negated when Y is negative, so the key runs from -2
    /// to 2 around the circle. Equal keys compare as 0, and a SortedList then treats the two
    /// directions as the same entry.
    /// </summary>
    class SortDirectionsClockwiseHelper : IComparer<Vector2D>
    {
        public int Compare(Vector2D v1, Vector2D v2)
        {
            double val1 = v1.X + 1;
            if (v1.Y < 0)
            {
                val1 *= -1;
            }

            double val2 = v2.X + 1;
            if (v2.Y < 0)
            {
                val2 *= -1;
            }

            return Math.Sign(val1 - val2);
        }
    }
    #endregion

    /// <summary>
    /// Orientierungstyp beim Clockwise-Check.
    /// </summary>
    public enum OrientationType
    {
        /// <summary>
        /// Returned when the signed area is exactly zero.
        /// </summary>
        NotDefined,
        Clockwise,
        CounterClockwise
    }
}
