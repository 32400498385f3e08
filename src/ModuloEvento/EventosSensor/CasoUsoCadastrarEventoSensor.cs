/*
 * Registers a new sensor event from either of two commands. One lets the repository create a new
 * identity; the other supplies its own identity and is refused if that identity already exists.
 * Both first convert the request into Atributos and reject a name that is already in use. They
 * then share one private method that builds the aggregate, applies the optional default value and
 * adds it through a unit of work. Rejections come back as single events.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using EventoSensor = Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor.EventoSensor;
using UnidadeMedidaEntidade = Solribex.Capacidade.Dominio.Estrutura.Modelo.UnidadeMedida;
using UnidadeMedidaMensagem = Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.UnidadeMedida;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor
{
    internal sealed class CasoUsoCadastrarEventoSensor : CommandHandler<CadastrarEventoSensor>,
        CommandHandler<CadastrarEventoSensorComIdentidade>
    {
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarEventoSensor(RepositorioEventoSensor repositorioEventoSensor, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoSensor request, CancellationToken cancellationToken)
        {
            Atributos atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);

            // PreValidacao returns null when the name is free and the conflict event list
            // otherwise; only the null case goes on.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            // A new identity is requested only after the name check passes, so a rejected request
            // never asks the repository for one.
            IdentidadeEventoSensor identidade = await repositorioEventoSensor.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoSensorComIdentidade request, CancellationToken cancellationToken)
        {
            Atributos atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);

            // The name is checked before the supplied identity, so a request that conflicts on
            // both reports only the name conflict.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidade = new IdentidadeEventoSensor(request.Identidade);
            var identidadeEncontrada = await repositorioEventoSensor.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada) return Resultado.Evento(new IdentidadeEventoSensorJaExiste(request.Identidade));

            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioEventoSensor.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new NomeEventoSensorJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeEventoSensor identidade, CadastrarEventoSensor request, Atributos atributos, CancellationToken cancellationToken)
        {
            // The aggregate is built from the identity, the type identity, the name and the unit.
            // The default value is not a constructor argument; it is applied afterwards only when
            // present, and the events that AlterarValorPadrao returns are not used.
            EventoSensor eventoSensor = new EventoSensor(identidade, new IdentidadeTipoEventoSensor(request.IdentidadeTipo), atributos.Nome, atributos.UnidadeMedida);

            if (atributos.ValorPadrao != null) eventoSensor.AlterarValorPadrao(atributos.ValorPadrao);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoSensor.Adicionar(eventoSensor, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The registered event reads the identity, type and name back from the aggregate
            // rather than from the request.
            return Resultado.Evento(new EventoSensorCadastrado(eventoSensor.Identidade.Valor, eventoSensor.TipoEventoSensor.Valor, eventoSensor.Nome.Valor));
        }

        /// <summary>
        /// Holds the request fields converted to domain values. It is built once per call, before
        /// any repository access, so both commands validate and construct with the same values.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly UnidadeMedidaEntidade UnidadeMedida;
            public readonly ValorPadrao ValorPadrao;

            public Atributos(string nome, UnidadeMedidaMensagem unidadeMedida, float? valorPadrao)
            {
                Nome = new NomeEntidade(nome);
                // Converts by member name with a case-sensitive Enum.Parse, so a message unit with
                // no same-named domain member throws here, before the name check runs.
                UnidadeMedida = (UnidadeMedidaEntidade) System.Enum.Parse(typeof(UnidadeMedidaEntidade), unidadeMedida.ToString(), ignoreCase: false);
                // A missing number becomes a null ValorPadrao, which the private Handle treats as
                // having no default value.
                ValorPadrao = valorPadrao.HasValue ? new ValorPadrao(valorPadrao.Value) : null;
            }
        }
    }
}
