/*
 * Registers a new spending event, either with an identity the repository creates or with one the
 * caller supplies that must not already exist. Both entry points turn the request fields into
 * domain values and reject a name already in use. They then hand off to one private method that
 * builds the aggregate, sets the optional default value and adds it inside a unit of work. A
 * rejection yields a single event and nothing is stored.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosGasto
{
    using Solribex.Dominio.Aplicacao;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoGasto;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using  Solribex.Capacidade.Dominio.Estrutura.Modelo;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoCadastrarEventoGasto : CommandHandler<CadastrarEventoGasto>, CommandHandler<CadastrarEventoGastoComIdentidade>
    {
        private readonly RepositorioEventoGasto repositorioEventoGasto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarEventoGasto(RepositorioEventoGasto repositorioEventoGasto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoGasto = repositorioEventoGasto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoGasto request, CancellationToken cancellationToken = default)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);
            // Name uniqueness is checked before CriarNovaIdentidade, so a rejected request never
            // asks the repository for an identity.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            var identidade = await repositorioEventoGasto.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();    
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoGastoComIdentidade request, CancellationToken cancellationToken = default)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            var identidade = new IdentidadeEventoGasto(request.Identidade);
            // This is checked only after the name passes, so when both the name and the identity
            // are taken, the result reports the name.
            var identidadeEncontrada = await repositorioEventoGasto.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeEventoGastoJaExiste(request.Identidade));

            // The supplied-identity request is passed as CadastrarEventoGasto, which compiles only
            // because it converts implicitly to that type. The private method reads IdentidadeTipo
            // from it.
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();    
        }

        /// <summary>
        /// A null result means the name is free. A non-null result is the one-event rejection that
        /// the caller returns unchanged.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioEventoGasto.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new NomeEventoGastoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeEventoGasto identidade,
            CadastrarEventoGasto request, 
            Atributos atributos, 
            CancellationToken cancellationToken)
        {
            var eventoGasto = new EventoGasto(identidade, new IdentidadeTipoEventoGasto(request.IdentidadeTipo), atributos.Nome, atributos.UnidadeMedida);
            // Without a default value, the aggregate keeps whatever the constructor gave it. The
            // events returned by AlterarValorPadrao are discarded.
            if (atributos.ValorPadrao != null) eventoGasto.AlterarValorPadrao(atributos.ValorPadrao);
            
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoGasto.Adicionar(eventoGasto, unitOfWork.Context).NoSync();
                // Adicionar and Commit share the unit of work. An exception from Adicionar skips
                // Commit, and no registered event is returned.
                unitOfWork.Commit();
            }

            return Resultado.Evento(new EventoGastoCadastrado(eventoGasto.Identidade.Valor, eventoGasto.TipoEventoGasto.Valor, eventoGasto.Nome.Valor));
        }
        
        /// <summary>
        /// Holds the converted fields. The name becomes a NomeEntidade. The unit is mapped by
        /// member name from the message enum to the domain enum, and Enum.Parse throws
        /// ArgumentException for a name the domain enum lacks. The default value is null when the
        /// request has none; for example, 10 becomes ValorPadrao(10).
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly Estrutura.Modelo.UnidadeMedida UnidadeMedida;
            public readonly Estrutura.Modelo.ValorPadrao ValorPadrao;

            public Atributos(string nome, Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.UnidadeMedida unidadeMedida, float? valorPadrao)
            {
                Nome = new NomeEntidade(nome);
                UnidadeMedida = (Estrutura.Modelo.UnidadeMedida)Enum.Parse(typeof(Estrutura.Modelo.UnidadeMedida), unidadeMedida.ToString());
                ValorPadrao = valorPadrao.HasValue ? new ValorPadrao(valorPadrao.Value) : null;
            }
        }
    }
}
