using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao
{
    /// <summary>A section of an application product or of a controller: a named strip of a width, offset from its owner.</summary>
    public abstract class AgregadoSecao<TIdentidade>(TIdentidade identidade, NomeEntidade nome, float deslocamentoX, float deslocamentoY, Metre largura)
        : AgregadoNomeado<TIdentidade>(identidade, nome)
    {
        public float DeslocamentoX { get; private set; } = deslocamentoX;

        public float DeslocamentoY { get; private set; } = deslocamentoY;

        public Metre Largura { get; private set; } = largura;

        public DomainEventCollection AlterarLargura(Metre novaLargura) => Alteracao.Aplicar(Largura, novaLargura, valor => Largura = valor);

        public DomainEventCollection AlterarDeslocamentoSecao(float novoDeslocamentoX, float novoDeslocamentoY) =>
            Alteracao.Aplicar((DeslocamentoX, DeslocamentoY), (novoDeslocamentoX, novoDeslocamentoY), valor => (DeslocamentoX, DeslocamentoY) = valor);
    }

    /// <summary>An event sensor bound, under a name and a number, to the configuration, product, section or controller of its identity.</summary>
    public abstract class AgregadoSensor<TIdentidade>(TIdentidade identidade, NomeEntidade nome, NumeroSensor numeroSensor)
        : AgregadoNomeado<TIdentidade>(identidade, nome)
    {
        public NumeroSensor NumeroSensor { get; private set; } = numeroSensor;

        public DomainEventCollection AlterarNumeroSensor(NumeroSensor novoNumeroSensor) =>
            Alteracao.Aplicar(NumeroSensor, novoNumeroSensor, valor => NumeroSensor = valor);
    }

    /// <summary>What the handlers call on the repository of a sensor.</summary>
    public interface RepositorioSensor<TAgregado, TIdentidade> : Repositorio<TAgregado, TIdentidade>
    {
        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);
    }
}
