/*
 * Static numeric helpers for linear range mapping, angle conversion, triangle height, median and
 * mode, converting a thermistor ADC reading to Celsius, range checks and clamping, and wheel speed
 * conversions. The speed helpers chain together: percent of maximum wheel RPM becomes RPM, then
 * km/h through the wheel diameter, then m/s, and the reverse path undoes each step. Those
 * conversions depend on shared values in VariaveisEquipamento.
 */
using LanveVio.Models;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public static class FuncoesMatematicas
    {
        public static double Map(double valor, double deMin, double deMax, double paraMin, double paraMax)
        {
            // Linear interpolation between ranges, e.g. Map(5, 0, 10, 0, 100) = 50; equal deMin
            // and deMax divide by zero.
            return paraMin + (valor - deMin) * (paraMax - paraMin) / (deMax - deMin);
        }
        public static double ConvertDegreesToRadians(double degrees)
        {
            return (System.Math.PI / 180) * degrees;
        }
        public static double CalcularAlturaTriangulo(double a, double b, double c)
        {
            // Side lengths that break the triangle inequality, including degenerate flat
            // triangles, yield 0.
            if (a + b <= c || a + c <= b || b + c <= a)
            {
                return 0;
            }

            double s = (a + b + c) / 2; 

            double area = Math.Sqrt(s * (s - a) * (s - b) * (s - c));

            // The height is taken against side c, from area = c·h/2; for sides 3, 4, 5: s = 6,
            // area = √36 = 6, height = 12/5 = 2.4.
            return (2 * area) / c;
        }
        public static double CalcularMediana(List<double> numbers)
        {
            
            // Sorting reorders the caller's list in place; an empty list throws at the index
            // below.
            numbers.Sort();

            int count = numbers.Count;
            if (count % 2 == 0)
            {
                
                double middle1 = numbers[(count / 2) - 1];
                double middle2 = numbers[count / 2];
                return (middle1 + middle2) / 2;
            }
            else
            {

                return numbers[count / 2];
            }

        }
        public static double CalcularModa(List<double> numbers)
        {
            
            // With tied counts the stable sort keeps the value whose group was seen first; an
            // empty list makes First throw.
            return numbers.GroupBy(n => n)
                          .OrderByDescending(g => g.Count())
                          .First()
                          .Key;
        }
        public static double CalcularTemperatura(double leitura, double offset = 0.0)
        {
            const double Vcc = 5.0;
            const double B = 3950;
            const double T0 = 298.15; // 25°C em Kelvin
            const double R0 = 10000;
            const double maxAdc = 4095;

            // The early returns are sentinels: -1 for readings below 200, -100 for near-zero
            // voltage, NaN at full scale (4095).
            if (leitura < 200) return -1;

            double voltage = leitura * Vcc / maxAdc;
            if (voltage <= 0.001) return -100;
            if (voltage >= Vcc) return double.NaN;

            double resistance = R0 * (voltage / (Vcc - voltage));
            // Beta equation; a reading of 2047.5 gives 2.5 V and 10 kΩ, so kelvin equals T0 and
            // the result is 25 °C.
            double kelvin = 1 / (1 / T0 + Math.Log(resistance / R0) / B);
            double celsius = kelvin - 273.15 + offset;
            return Math.Round(celsius, 2);
        }
        public static bool ValorEstaEntre(this double valorAtual, double valorComparar, double margem)
        {
            // Both bounds are inclusive.
            if (valorAtual <= (valorComparar + margem) && valorAtual >= (valorComparar - margem)) { return true; } else
            return false;

        }
        public static double Clamp(double valor, double minimo = 0, double maximo = 100)
        {
            if (valor < minimo)
                return minimo;
            if (valor > maximo)
                return maximo;

            return valor;
        }
        public static double CalculaVelocidadeRPM(double RPM)
        {
            // Circumference times revolutions per hour, divided by 1000, gives km/h when
            // DiametroRoda is in metres; the result is rounded to 2 decimals.
            return System.Math.Round((System.Math.PI * VariaveisEquipamento.DiametroRoda * 60 * RPM / 1000), 2);
        }
        public static double CalculaRPMVelocidade(double Velocidade)
        {
            return System.Math.Round((1000 * Velocidade / ((Math.PI * VariaveisEquipamento.DiametroRoda * 60))), 2);
        }
        public static double ConverteKmhParaMs(double Velocidade)
        {
            return Velocidade / 3.6;
        }
        public static double ConverteMsParaKmh(double Velocidade)
        {
            return Velocidade * 3.6;
        }

        public static double CalculaVelocidadeMsPercentual(double percentual)
        {
            return ConverteKmhParaMs(CalculaVelocidadeRPM(((percentual / 100) * VariaveisEquipamento.RPM_Max_Roda)));
        }
        /// <summary>
        /// Speed in m/s as a percent of the wheel's maximum RPM; the inverse of CalculaVelocidadeMsPercentual.
        /// </summary>
        public static double CalculaVelocidadePercentualMs(double velocidade)
        {
            // Rounding inside CalculaRPMVelocidade means a round trip may differ slightly from the
            // original percent.
            return CalculaRPMVelocidade(ConverteMsParaKmh(velocidade)) / VariaveisEquipamento.RPM_Max_Roda * 100;
        }
        public static double GrausParaRadianos(double angle)
        {
            return (Math.PI / 180) * angle;
        }
    }
}
