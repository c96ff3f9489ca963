using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Landeno.RalnerenBridge.Domain.Ifc2x3;

/// <summary>
/// A reference to another instance: #12.
/// </summary>
internal readonly record struct StepRef(int Id);

/// <summary>
/// An enumeration value: .METRE., also the logicals .T. .F. .U.
/// </summary>
internal readonly record struct StepEnum(string Value);

/// <summary>
/// A value given with its type: IFCLABEL('Lumex').
/// </summary>
internal sealed record StepTyped(string Type, object? Value);

/// <summary>
/// One instance of the DATA section. Attributes are string, double, StepRef, StepEnum, StepTyped,
/// List&lt;object?&gt; or null ($ and *), by position as the schema orders them.
/// </summary>
internal sealed record StepEntity(int Id, string Type, IReadOnlyList<object?> Attributes)
{
    public string? Text(int index) => Attributes[index] as string;

    public StepRef? Ref(int index) => Attributes[index] as StepRef?;

    public IEnumerable<StepRef> Refs(int index) => (Attributes[index] as List<object?> ?? []).OfType<StepRef>();
}

/// <summary>
/// Reads the exchange structure of ISO 10303-21 (STEP physical file) that IFC files use: the
/// schema name from the header and every instance of the DATA section.
/// </summary>
internal sealed class StepFile
{
    private readonly string _text;
    private int _position;

    private StepFile(string text) => _text = text;

    public string Schema { get; private set; } = string.Empty;

    public Dictionary<int, StepEntity> Entities { get; } = [];

    public StepEntity? this[StepRef? reference] =>
        reference is { } r ? Entities.GetValueOrDefault(r.Id) : null;

    public IEnumerable<StepEntity> OfType(string type) => Entities.Values.Where(e => e.Type == type);

    public static StepFile Parse(string text)
    {
        var file = new StepFile(text);
        file.Schema = Regex.Match(text, @"FILE_SCHEMA\s*\(\s*\(\s*'([^']*)'").Groups[1].Value;
        file._position = text.IndexOf("DATA;", StringComparison.Ordinal) + "DATA;".Length;
        if (file._position < "DATA;".Length)
            throw new InvalidDataException("The file has no DATA section.");
        while (file.Peek() == '#')
        {
            var entity = file.ReadEntity();
            file.Entities[entity.Id] = entity;
        }
        return file;
    }

    private StepEntity ReadEntity()
    {
        _position++;
        var id = int.Parse(ReadWhile(char.IsAsciiDigit), CultureInfo.InvariantCulture);
        Expect('=');
        Peek();
        var type = ReadWhile(IsKeywordChar).ToUpperInvariant();
        var attributes = (List<object?>)ReadValue()!;
        Expect(';');
        return new StepEntity(id, type, attributes);
    }

    private object? ReadValue()
    {
        var c = Peek();
        switch (c)
        {
            case '\'':
                return ReadString();
            case '#':
                _position++;
                return new StepRef(int.Parse(ReadWhile(char.IsAsciiDigit), CultureInfo.InvariantCulture));
            case '$' or '*':
                _position++;
                return null;
            case '.':
                _position++;
                var value = ReadWhile(ch => ch != '.');
                _position++;
                return new StepEnum(value);
            case '(':
                _position++;
                var list = new List<object?>();
                while (Peek() != ')')
                {
                    list.Add(ReadValue());
                    if (Peek() == ',')
                        _position++;
                }
                _position++;
                return list;
        }
        if (char.IsAsciiLetter(c))
        {
            var type = ReadWhile(IsKeywordChar).ToUpperInvariant();
            var inner = (List<object?>)ReadValue()!;
            return new StepTyped(type, inner.FirstOrDefault());
        }
        return double.Parse(ReadWhile(ch => char.IsAsciiDigit(ch) || ch is '.' or '-' or '+' or 'E' or 'e'),
            NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A doubled quote stands for one; \X2\...\X0\ (UTF-16) and \X\hh (ISO 8859-1) are decoded.
    /// </summary>
    private string ReadString()
    {
        var builder = new StringBuilder();
        while (true)
        {
            var end = _text.IndexOf('\'', _position + 1);
            if (end < 0)
                throw new InvalidDataException("A string of the file is not closed.");
            builder.Append(_text, _position + 1, end - _position - 1);
            _position = end + 1;
            if (_position >= _text.Length || _text[_position] != '\'')
                break;
            builder.Append('\'');
        }
        var text = Regex.Replace(builder.ToString(), @"\\X2\\((?:[0-9A-F]{4})+)\\X0\\", m =>
            string.Concat(m.Groups[1].Value.Chunk(4).Select(h => (char)Convert.ToInt32(new string(h), 16))));
        return Regex.Replace(text, @"\\X\\([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    private static bool IsKeywordChar(char c) => char.IsAsciiLetterOrDigit(c) || c == '_';

    private string ReadWhile(Func<char, bool> predicate)
    {
        var start = _position;
        while (_position < _text.Length && predicate(_text[_position]))
            _position++;
        return _text[start.._position];
    }

    private void Expect(char c)
    {
        if (Peek() != c)
            throw new InvalidDataException($"'{c}' expected at character {_position} of the file.");
        _position++;
    }

    /// <summary>
    /// Skips white space and comments and returns the next character, or '\0' at the end.
    /// </summary>
    private char Peek()
    {
        while (_position < _text.Length)
        {
            if (char.IsWhiteSpace(_text[_position]))
                _position++;
            else if (string.CompareOrdinal(_text, _position, "/*", 0, 2) == 0)
            {
                var end = _text.IndexOf("*/", _position + 2, StringComparison.Ordinal);
                _position = end < 0 ? _text.Length : end + 2;
            }
            else
                return _text[_position];
        }
        return '\0';
    }
}
