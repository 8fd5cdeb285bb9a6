// Stand-in for LiveCharts.Configurations (not served by NuGet here): a mapper that turns each
// value (and its index) into an X, a Y and an optional fill.
using System;

namespace LiveCharts.Configurations
{
    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>() => new CartesianMapper<T>();
    }

    public class CartesianMapper<T>
    {
        private Func<T, int, double> _x;
        private Func<T, int, double> _y;
        private Func<T, object> _fill;

        public CartesianMapper<T> X(Func<T, double> x) => X((value, index) => x(value));

        public CartesianMapper<T> X(Func<T, int, double> x)
        {
            _x = x;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> y) => Y((value, index) => y(value));

        public CartesianMapper<T> Y(Func<T, int, double> y)
        {
            _y = y;
            return this;
        }

        public CartesianMapper<T> Fill(Func<T, object> fill)
        {
            _fill = fill;
            return this;
        }

        public double GetX(T value, int index) => (_x ?? throw new InvalidOperationException("X is not mapped."))(value, index);

        public double GetY(T value, int index) => (_y ?? throw new InvalidOperationException("Y is not mapped."))(value, index);

        public object GetFill(T value, int index) => _fill?.Invoke(value);
    }
}
