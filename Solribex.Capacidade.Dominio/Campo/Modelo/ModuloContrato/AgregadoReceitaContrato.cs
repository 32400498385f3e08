using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato
{
    /// <summary>A recipe as an operational contract or one of its missions applies it: its controller, its dosage per hectare and its product total.</summary>
    public abstract class AgregadoReceitaContrato<TIdentidade>(TIdentidade identidade) : Agregado<TIdentidade>(identidade)
    {
        public NumeroControladorConfiguracao NumeroControlador { get; private set; }

        public Dosagem Dosagem { get; private set; }

        public QuantidadeProduto TotalProduto { get; private set; }

        public DomainEventCollection AlterarNumeroControlador(NumeroControladorConfiguracao novoNumero) =>
            Alteracao.Aplicar(NumeroControlador, novoNumero, valor => NumeroControlador = valor);

        public DomainEventCollection AlterarDosagem(Dosagem novaDosagem) => Alteracao.Aplicar(Dosagem, novaDosagem, valor => Dosagem = valor);

        public DomainEventCollection AlterarTotalProduto(QuantidadeProduto novoTotal) => Alteracao.Aplicar(TotalProduto, novoTotal, valor => TotalProduto = valor);
    }
}
